/// <summary>
/// Base for curve types that choose node counts per segment and interpolate between key points.
/// </summary>
public abstract class Spline {
    protected Spline() { }
    public abstract int GetAdaptiveNumNodes(PointWithOrientation[] keyPoints, int curSegmentIndex);
    public abstract PointWithOrientation Interp(PointWithOrientation[] keyPoints, int curSegmentIndex, float ratio);
}

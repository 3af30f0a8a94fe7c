using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Utility class responsible for generating new paths that are represented by <see cref="SplinePath"/> objects.
/// </summary>
public class PathCreator
{
    /// <summary>
    /// Generates a spline segment for which every node has 2 points that determine its orientation.
    /// </summary>
    /// <returns>List of points determining the spline.</returns>
    protected static List<PointWithOrientation> GenerateSpline<T>( PointWithOrientation[] keyPoints, int currentSegmentIndex)
        where T : Spline, new()
    {
        if (keyPoints.Length < 2)
            throw new ArgumentOutOfRangeException("keyPoints.Length >= 2");

        if (currentSegmentIndex >= keyPoints.Length - 1)
            throw new ArgumentOutOfRangeException("currentSegmentIndex < keyPoints.Length-1");

        List<PointWithOrientation> ret = new List<PointWithOrientation>();

        var spline = new T();
        // Minus one because the end key point is appended unchanged. For example, 4 nodes give
        // ratios 0, 1/3 and 2/3, then the end point.
        var adaptiveNumNodes = spline.GetAdaptiveNumNodes(keyPoints, currentSegmentIndex) - 1;
        for (int i = 0; i < adaptiveNumNodes; i++)
        {
            var ratio = (float) i / adaptiveNumNodes;
            var curPos = spline.Interp(keyPoints, currentSegmentIndex, ratio);
            
            var bank = InterpRoll(keyPoints, currentSegmentIndex, ratio);

            // Interp yields no roll, so bank is applied about local z. LerpAngle takes the
            // shortest way, so 350 to 10 passes through 0.
            var curPosRoll = curPos.GetOrientation()*Quaternion.Euler(0f, 0f, bank);
            var point = new PointWithOrientation();
            point.SetPosition(curPos.GetPosition());
            point.SetOrientation(curPosRoll);
            ret.Add(point);
        }

        // The end key keeps its own orientation; the next segment's ratio-0 node repeats this
        // position.
        ret.Add(keyPoints[currentSegmentIndex + 1]);
        spline = null;

        return ret;
    }

    private static float InterpRoll(PointWithOrientation[] points, int curSegmentIndex, float ratio )
    {
        float bankA = points[curSegmentIndex].GetOrientation().eulerAngles.z;
        var bankB = points[curSegmentIndex+1].GetOrientation().eulerAngles.z;

        return Mathf.LerpAngle(bankA, bankB, ratio);
    }

    /// <summary>
    /// Generates a new path.
    /// </summary>
    /// <returns>The path.</returns>
    /// <param name="keyPoints">Key points that determine the shape of the path.</param>
    public static SplinePath GeneratePath(PointWithOrientation[] keyPoints)
    {
        List<PathSegment> retSegments = new List<PathSegment>();

        // Makes one segment per pair of neighbouring keys. With fewer than two keys the loop never
        // runs and the path is empty.
        for (int i = 0, n = keyPoints.Length - 1; i < n; i++)
        {
            retSegments.Add(new PathSegment(GenerateSpline<HermiteSpline>(keyPoints, i)));
        }
        
        return new SplinePath(retSegments);
    }
}

/*
 * Computes points along one segment of a cubic Hermite curve between two consecutive key points,
 * using each key point's position and a tangent from GetDirection. GetAdaptiveNumNodes picks how
 * many samples a segment needs from how far the orientation turns relative to the segment's
 * length. Interp returns the position and the facing at a ratio along the segment.
 */
using System;
using UnityEngine;

/// <summary>
/// Hermite splines are conveniently easy to draw - the curve passes through each point, 
/// and you have access to each key-point's direction and orientation.
/// </summary>
public class HermiteSpline : Spline
{
	/// <summary>
	/// Adds the turn between the end orientations, with A first mirrored across the segment line,
	/// to the mean angle each orientation makes with the segment. It then divides that sum by one
	/// hundredth of the length. Example: length 10 and an angle sum of 20 give a ratio of 200, and
	/// ceil(log2(200)*8) gives 62 nodes. That is capped by floor(10)=10, so the result is 10. A
	/// ratio below 1 gives 2.
	/// </summary>
	public override int GetAdaptiveNumNodes(PointWithOrientation[] keyPoints, int curSegmentIndex)
	{
	    Vector3 oriVecA = keyPoints[curSegmentIndex].GetOrientation()*Vector3.forward;
	    Vector3 oriVecB = keyPoints[curSegmentIndex + 1].GetOrientation()*Vector3.forward;
	    Vector3 segmentVec = keyPoints[curSegmentIndex + 1].GetPosition() - keyPoints[curSegmentIndex].GetPosition();

        var reflectedOriVec = -Vector3.Reflect(oriVecA, Vector3.Normalize(segmentVec) );
	    var deltaAngleA2B = Vector3.Angle( reflectedOriVec, oriVecB );
	    var deltaAngleComponent = deltaAngleA2B + (Vector3.Angle(oriVecA, segmentVec) + Vector3.Angle(oriVecB, segmentVec)) * 0.5f;

	    var segmentLength = Vector3.Distance( keyPoints[curSegmentIndex].GetPosition(), keyPoints[curSegmentIndex+1].GetPosition() );

	    var adaptiveRatio = deltaAngleComponent / ( (segmentLength) * 0.01f  );

        if (adaptiveRatio < 1.0f)
	        return 2;

		int calcNodes = Mathf.CeilToInt(Mathf.Log(adaptiveRatio, 2.0f) *8.0f);

	    int maxDevider = Mathf.FloorToInt(segmentLength * 1.0f);
        calcNodes = Mathf.Min(maxDevider, calcNodes);

		return Mathf.Max( calcNodes, 2 );
	}

	public override PointWithOrientation Interp(PointWithOrientation[] keyPoints, int curSegmentIndex, float ratio)
	{
		PointWithOrientation ret = new PointWithOrientation();
		if (curSegmentIndex >= keyPoints.Length - 1)
			throw new ArgumentOutOfRangeException("curSegmentIndex < keyPoints.Length-1");
		
        Vector3 pointA = keyPoints[curSegmentIndex].GetPosition();
        Vector3 pointB = keyPoints[curSegmentIndex + 1].GetPosition();

		float bias = GetBias(keyPoints, curSegmentIndex);

		Vector3 dirA = keyPoints[curSegmentIndex].GetDirection(bias);
		Vector3 dirB = keyPoints[curSegmentIndex + 1].GetDirection(bias);

		float ratioClamped = Mathf.Clamp01(ratio);

		float ratio2Pow = ratioClamped * ratioClamped;
		float ratio3Pow = ratio2Pow * ratioClamped;

		Vector3 pos = InterpEquation(ratio3Pow, ratio2Pow, ratioClamped, 1.0f, pointA, pointB, dirA, dirB);

		ret.SetPosition(pos);
		// Feeding the derivatives 3t², 2t, 1 and 0 into the same basis yields the curve tangent,
		// not a point. A zero tangent cannot define a LookRotation, so the start key point's
		// orientation is used instead.
		pos = InterpEquation(3.0f * ratio2Pow, 2f * ratioClamped, 1.0f, 0.0f, pointA, pointB, dirA, dirB);
		if (pos == Vector3.zero)
		{
			ret.SetOrientation( keyPoints[curSegmentIndex].GetOrientation() );
		}
		else
		{
			ret.SetOrientation(Quaternion.LookRotation(pos, Vector3.up));
		}
		
		return ret;
	}

    private static Vector3 InterpEquation(float t3, float t2, float t1, float t0, Vector3 v1, Vector3 v2, Vector3 n1, Vector3 n2)
	{
		return (2.0f * t3 - 3.0f * t2 + t0) * v1 + 
		       (-2.0f * t3 + 3.0f * t2) * v2 +
		       (t3 - 2.0f * t2 + t1) * n1 +
		       (t3 - 1f * t2) * n2;
	}

    private static float GetBias(PointWithOrientation[] keyPoints, int curSegmentIndex)
	{
		return Vector3.Distance(keyPoints[curSegmentIndex].GetPosition(), keyPoints[curSegmentIndex + 1].GetPosition());
    }
}

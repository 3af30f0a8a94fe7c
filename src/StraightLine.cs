/*
 * Spline whose segments are straight: two nodes suffice, and Interp moves linearly from one key
 * point to the next while facing along that segment.
 */
using UnityEngine;
using System;

public class StraightLine : Spline  {

    public StraightLine() { }

	public override int GetAdaptiveNumNodes(PointWithOrientation[] keyPoints, int curSegmentIndex) {
		return 2;
	}

    public override PointWithOrientation Interp(PointWithOrientation[] keyPoints, int curSegmentIndex, float ratio) {
		PointWithOrientation point = new PointWithOrientation();

		// The last key point has no successor, so indices from Length - 1 up are rejected.
		if( curSegmentIndex >= keyPoints.Length - 1 ) {
			throw new ArgumentOutOfRangeException("curSegmentIndex < keyPoints.Length-1");
		}
		Vector3 posA = keyPoints[curSegmentIndex].GetPosition();
		Vector3 posB = keyPoints[curSegmentIndex+1].GetPosition();
		point.SetPosition(Vector3.Lerp(posA, posB, ratio));
        point.SetOrientation(Quaternion.LookRotation(posB - posA));

		return point;
	}
}

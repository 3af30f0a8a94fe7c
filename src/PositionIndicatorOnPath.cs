/*
 * Tracks one moving point on a SplinePath as a segment/node/distance cursor and turns it into a
 * world position and rotation. Move and LocateAt change the leftover distance and then let the
 * path renormalize it; when that fails, the indicator marks itself as past the path and reports
 * the nearest end. Parent position and rotation are copied at SetParent time, so later moves of
 * that Transform are not followed until SetParent or ReplacePath runs again.
 */
using UnityEngine;

public class PositionIndicatorOnPath {
    // member variables
    protected PositionInfo coordinateOnPath;
    /// <summary>
    /// True before any path is set and after the cursor runs off either end; most queries then
    /// return a fallback.
    /// </summary>
    private bool noMorePath;

    private SplinePath currentPath;
    private Vector3 parentPosition;
    private Quaternion parentOrientation;

    public PositionIndicatorOnPath() {
        coordinateOnPath = new PositionInfo();
        noMorePath = true;

        currentPath = null;
        parentPosition = Vector3.zero;
        parentOrientation = Quaternion.identity;
    }

    public PositionIndicatorOnPath(PositionIndicatorOnPath source) {
        // The cursor is copied so that moving the copy leaves the source alone, while the path
        // object itself is shared.
        coordinateOnPath = new PositionInfo(source.coordinateOnPath);
        noMorePath = source.noMorePath;

        currentPath = source.currentPath;
        parentPosition = source.parentPosition;
        parentOrientation = source.parentOrientation;
    }

    public void SetParent(Transform parentTransform) {
        if (parentTransform == null) {
            throw new System.NullReferenceException("indicator's parent cannot be null");
        }

        parentPosition = parentTransform.position;
        parentOrientation = parentTransform.rotation;
    }

    // check the point indicator reached the end of path.
    public bool IsValid() {
        return !noMorePath;
    }

    public bool Move(float distanceToMove) {
        if (noMorePath) {
            return false;
        }
        // Negative distances move backwards; AdjustCoordinate converts the overflow into the right
        // segment and node.
        coordinateOnPath.distanceFromNodePosition += distanceToMove;
        return AdjustCoordinate();
    }

    public bool ReplacePath(SplinePath newPath, Transform parent) {
        // if the old path is reached to the end, activate PositionInfo structure.
        if (noMorePath) {
            noMorePath = false;
            currentPath = newPath;
            SetParent(parent);

            // The cursor left over from the old path is reused as is on the new path.
            return AdjustCoordinate();
        }

        // Maps by fraction of total length: a point 30 along a 100-long path lands 60 along a
        // 200-long one.
        coordinateOnPath = newPath.GetSyncPositionInfo(currentPath, coordinateOnPath);
        currentPath = newPath;
        SetParent(parent);
        return true;
    }

    // jump to specific location with distance.
    public bool LocateAt(float distanceFromPathStart) {
        coordinateOnPath.segmentIndex = 0;
        coordinateOnPath.nodeIndex = 0;
        coordinateOnPath.distanceFromNodePosition = distanceFromPathStart;

        if (currentPath != null) {
            noMorePath = false;
            return AdjustCoordinate();
        }
        return false;
    }

    // jump to start position of path
    public void LocateAtStartPosition() {
        coordinateOnPath.segmentIndex = 0;
        coordinateOnPath.nodeIndex = 0;
        coordinateOnPath.distanceFromNodePosition = 0.0f;
        noMorePath = (null == currentPath) ? true : false;
    }

    // jump to the end end position of path
    public void LocateAtEndPosition() {
        if (currentPath != null) {
            LocateAt(currentPath.TOTAL_LENGTH);
        }
        else {
            // set invalid value cause noMorePath deactivate
            coordinateOnPath.segmentIndex = -1;
            coordinateOnPath.nodeIndex = -1;
            coordinateOnPath.distanceFromNodePosition = 0.0f;
            noMorePath = (null == currentPath) ? true : false;
        }
    }

    // return current transform of indicator
    public virtual PointWithOrientation GetCurrentPosition() {
        if (currentPath == null) {
            throw new System.NullReferenceException("has no Current path");
        }

        PointWithOrientation result;

        // jump to the end of the end by distanceFromNodePosition
        // distanceFromNodePosition is over than distance while move is one frame.
        if (noMorePath) {
            // After the cursor runs off the path, the sign of the leftover distance picks the end:
            // positive means past the end point, zero or negative means the start.
            if (0f < coordinateOnPath.distanceFromNodePosition) {
                result = currentPath.GetTransformOfEndPoint();
            }
            else {
                result = currentPath.GetTransformOfStartPoint();
            }
        }
        else {
            result = currentPath.GetTransformFromPositionInfo(coordinateOnPath);
        }
        ApplyParentTransform(result);

        return result;
    }

    private void ApplyParentTransform(PointWithOrientation point) {
        Vector3 pos = point.GetPosition();
        Quaternion rot = point.GetOrientation();

        // Rotates the local point by the parent rotation, then offsets it: local (0,0,1) under a
        // parent at (10,0,0) turned 90° about Y becomes (11,0,0).
        pos = parentPosition + ((parentOrientation) * pos);
        rot = (parentOrientation) * rot;

        point.SetPosition(pos);
        point.SetOrientation(rot);
    }

    // get the segment's property on current coordinate
    public T GetPropertyOnCurrentPosition<T>() where T : PathSegment.PathProperty {
        // Yields null when the cursor is off the path or when the segment's property is not a T.
        return noMorePath ? null : (currentPath.GetProperty(coordinateOnPath) as T);
    }

    public bool IsPathForForwardDirectionNeeded() {
        // Move이후 distanceFromNodePosition가 음수라는 정보는 path와 point가 충돌한 경우에만 발생함.
        return coordinateOnPath.distanceFromNodePosition >= 0f;
    }

    // protected function
    protected virtual bool AdjustCoordinate() {
        bool adjusted = currentPath.AdjustPositionInfo(ref coordinateOnPath);

        // A failed adjustment marks the indicator as past the path, which Move and the queries
        // check.
        noMorePath = adjusted ? false : true;
        return adjusted;
    }

    public float GetDistanceFromPathStart() {
        // -1 is the marker for no path or a cursor past the path.
        return (currentPath == null || noMorePath) ? -1f : currentPath.GetDistanceFromPositionInfo(coordinateOnPath);
    }

    public float GetPositionAsRatio() {
        return (currentPath == null || noMorePath) ? -1f : currentPath.GetRatioFromPositionInfo(coordinateOnPath);
    }

}

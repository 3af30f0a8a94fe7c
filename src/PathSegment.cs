using UnityEngine;
using System.Collections.Generic;

/************************************
segment란 defaultPath를 track하여 움직일 때 원하는 특정 구간의 multiple particular characteristic을 
하나의 path object에 적용하고자 할 때 이들을 단순 segment 단위로 inspector에 설정만 하면 손쉽게 적용할 수 있도록 하기 위해
정의한 구간입니다.
예를 들어 object가 path를 따라 움직일 경우 최대 속력을 path에서 적용되는 하나의 max speed로 삼기로 했고
각각의 다른 max speed를 원하는 구간 두개의 segment를 만들고 각각 속력을 입력만 해주면 구간에 따라 max speed를 구별할 수 있단 이야기이다.
**************************************/

public class PathSegment {

    // node property
    protected class PathNode {
        public Vector3 position;

        // relatived to parent Spaline path
        public Quaternion orientation;
        public float distanceToNextNode;

        public PathNode() { }
    }

    public abstract class PathProperty { } // an root object of path's node property


    // member variables

    // constant variables : 
    // num of nodes to include pathNodes with overlapped interpolation with next pathSegment
    // NODES = num of all pathNode (not include length = 1 nodes for interpolation with next segment)
    protected readonly PathNode[] NODES;

    // Length of path in world without considering easing
    public readonly float TOTAL_LENGTH;

    // the property of this segment. if this segment have no property, set null. 
    private readonly PathProperty PROPERTY;

    /// <summary>
    /// Shares the source's PathNode objects rather than copying them; only the array is new, so
    /// nodes stay common to both segments.
    /// </summary>
    public PathSegment(PathSegment source) {
        int numNode = source.GetNumNodes();
        NODES = new PathNode[numNode];
        for (int i = 0; i < numNode; i++) {
            NODES[i] = source.NODES[i];
        }
        TOTAL_LENGTH = source.TOTAL_LENGTH;
        PROPERTY = source.PROPERTY;
    }

    /// <summary>
    /// Each derived point becomes one node; a node's distanceToNextNode is the straight-line gap to
    /// the following point, e.g. points at z=0, 3, 7 give 3, 4 and 0, so TOTAL_LENGTH is 7.
    /// </summary>
    public PathSegment(List<PointWithOrientation> derivedPoints, PathProperty property = null) {
        NODES = new PathNode[derivedPoints.Count];
        TOTAL_LENGTH = 0;

        for (int i = 0; i < derivedPoints.Count; i++) {
            NODES[i] = new PathNode();
            NODES[i].position = derivedPoints[i].GetPosition();
            NODES[i].orientation = derivedPoints[i].GetOrientation();
            // The last node has no successor and keeps distance 0, which is why searches stop one
            // node before the end.
            NODES[i].distanceToNextNode = i != NODES.Length - 1
                                        ? Vector3.Distance(derivedPoints[i].GetPosition(), derivedPoints[i + 1].GetPosition())
                                        : 0.0f;
            TOTAL_LENGTH += NODES[i].distanceToNextNode;
        }

        PROPERTY = property;
    }

    // Accesseor to get the point data from specific segment
    private int GetNumNodes() {
        return NODES.Length;
    }

    public PointWithOrientation GetTransformOfEndPoint() {
        int endIndex = GetNumNodes() - 1;
        return new PointWithOrientation(NODES[endIndex].position, NODES[endIndex].orientation);
    }

    public PointWithOrientation GetTransformOfStartPoint() {
        int startIndex = 0;
        return new PointWithOrientation(NODES[startIndex].position, NODES[startIndex].orientation);
    }

    // how to search at specific distance ?
    // multiple path cause problem in apply to query the specific distance
    public bool AdjustPositionInfo(ref PositionInfo info) {

        // A negative nodeIndex means the caller entered this segment from the next one going
        // backward, so the search starts at the last node.
        int index = info.nodeIndex >= 0
                  ? info.nodeIndex
                  : GetNumNodes() - 1;
        float remainder = info.distanceFromNodePosition;

        // backward search
        // -index   means : no available point at this segment 
        if (remainder < 0) {
            // Walks back node by node, adding each gap until the remainder is non-negative;
            // running past node 0 returns false with the leftover negative distance so the caller
            // can try the previous segment.
            while (remainder < 0) {

                if (index <= 0) {
                    info.nodeIndex = -1;
                    info.distanceFromNodePosition = remainder;
                    return false;
                }

                index--;
                remainder += NODES[index].distanceToNextNode;
            } // while
        }
        else {
            // Walks forward subtracting gaps while the remainder covers the whole gap to the next
            // node.
            while (NODES[index].distanceToNextNode <= remainder) {
                remainder -= NODES[index].distanceToNextNode;
                index++;

                if (index >= GetNumNodes() - 1) {
                    index = GetNumNodes() - 1;
                    // A leftover of at most 0.0001 counts as landing exactly on the last node, so
                    // rounding does not spill into the next segment.
                    if (0.0001f >= remainder) {
                        break;
                    }
                    // Overflow resets nodeIndex to 0 and keeps the excess distance, ready to be
                    // measured from the start of the next segment.
                    info.nodeIndex = 0;
                    info.distanceFromNodePosition = remainder;
                    return false;
                }
            }// forward search
        }

        info.nodeIndex = index;
        info.distanceFromNodePosition = remainder;
        return true;
    }

    public PointWithOrientation GetTransformFromPositionInfo(PositionInfo info) {
        // A zero gap only occurs on the last node or on coincident points; Lerp would divide by
        // zero there, so the node transform is returned as is.
        if (0 < NODES[info.nodeIndex].distanceToNextNode) {
            return Lerp(info.nodeIndex, info.distanceFromNodePosition);
        }
        else {
            return new PointWithOrientation(NODES[info.nodeIndex].position
                                          , NODES[info.nodeIndex].orientation);
        }
    }

    /// <summary>
    /// Sums the gaps of all nodes before nodeIndex, then adds the offset within the current gap.
    /// </summary>
    public float GetDistanceFromPositionInfo(PositionInfo info) {
        float result = 0f;
        for (int i = 0; i < info.nodeIndex; i++) {
            result += NODES[i].distanceToNextNode;
        }
        result += info.distanceFromNodePosition;
        return result;
    }

    public PositionInfo GetPositionInfoFromDistance(float distance) {
        PositionInfo info = new PositionInfo();
        FindNodeIndex(distance, out info.nodeIndex, out info.distanceFromNodePosition);
        return info;
    }

    // PRIVATE functions

    // numNodes - 2 means not contain last node.
    // because this segment has node to overlap interpolation with the first node of next segment.
    // so if get last node of this segment, distance area results in 0 unnecessarilly.
    // FindNodeIndex func must exclude last node. so -2 index is reasonable.
    // for this reason, if you find node exactly, foundIndex and remainedDistance cause 0.0f. and movementSpeed also causes 0.0f.
    private void FindNodeIndex(float distance, out int foundIndex, out float remainedDistance) {
        int index = 0;
        while (index < NODES.Length - 1 && distance >= 0f) {
            distance -= NODES[index].distanceToNextNode;
            index++;
        }

        // no_found index is NODES.Length - 1
        // so cuz i want to return pre-ahead index, index below make a help!
        foundIndex = index < NODES.Length - 1 ? index - 1 : NODES.Length - 2;
        // Undoes the last subtraction so the remainder is measured from foundIndex, e.g. gaps 3, 4
        // and distance 5 give index 1 with remainder 2.
        remainedDistance = distance + NODES[foundIndex].distanceToNextNode;
    }

    // linear interp
    private PointWithOrientation Lerp(int nodeIndexToLerp, float distance) {
        // t is the fraction of the gap covered; the caller ensures the gap is positive.
        float t = distance / NODES[nodeIndexToLerp].distanceToNextNode;

        PointWithOrientation result = new PointWithOrientation();
        result.SetPosition(Vector3.Lerp(NODES[nodeIndexToLerp].position
                                        , NODES[nodeIndexToLerp + 1].position
                                        , t));
        result.SetOrientation(Quaternion.Lerp(NODES[nodeIndexToLerp].orientation
                                              , NODES[nodeIndexToLerp + 1].orientation
                                              , t));
        return result;
    }


    // DEBUG!
    public void DrawGizmo(Transform baseTransform) {
        // draw node checker
        Vector3 checkerSize = new Vector3(0.5f, 0.05f, 2.0f);
        // Lifts each cube by half its height so it sits on the path instead of straddling it.
        Matrix4x4 shift = Matrix4x4.TRS(new Vector3(0, checkerSize.y * 0.5f, 0), Quaternion.identity, Vector3.one);
        Matrix4x4 world = baseTransform.localToWorldMatrix;

        // SegmentNodes
        foreach (PathNode node in NODES) {
            Matrix4x4 rotation = Matrix4x4.TRS(node.position, node.orientation, Vector3.one);
            Gizmos.matrix = world * rotation * shift;
            Gizmos.color = Color.red;
            Gizmos.DrawCube(Vector3.zero, checkerSize);
        }

        // direction diciders
        foreach (PathNode node in NODES) {
            Matrix4x4 localToWorld = Matrix4x4.TRS(node.position, node.orientation, Vector3.one);
            Gizmos.matrix = world * localToWorld;
            Gizmos.color = Color.white;
            Gizmos.DrawLine(Vector3.zero, new Vector3(0f, 1f, 0f));
            Gizmos.DrawLine(new Vector3(0f, 1f, 0f), new Vector3(-0.15f, 0.85f, 0f));
            Gizmos.DrawLine(new Vector3(0f, 1f, 0f), new Vector3(0.15f, 0.85f, 0f));
        }
    }

    /// <summary>
    /// May be null when the segment has no property.
    /// </summary>
    public PathProperty GetProperty() {
        return PROPERTY;
    }
}

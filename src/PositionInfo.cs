public class PositionInfo {

    /// <summary>
    /// Index into SplinePath's segments; temporarily set to -1 or past the end when a move crosses
    /// a path boundary.
    /// </summary>
    public int segmentIndex;

    // —————————— curNode구간을 기준으로 현재 위치                                        
    // left <---- [curNode]---> right                                   
    //       dest       dest
    //            left         right                arrow type is defferent by direction signed value.
    // this value can become a wrong value. if the segment is too small to can't save the foward coordinate.

    // ★★★★★★★★★★ 만약 segment의 길이를 움직이는 길이보다 짧게 설정할 경우
    // floating point exception
    // zero denominator
    // infinite coordinate
    public int nodeIndex;
	public float distanceFromNodePosition;

    public PositionInfo() {
        segmentIndex = 0;
        nodeIndex = 0;
        distanceFromNodePosition = 0.0f;
    }

    // DEEP COPY
    public PositionInfo(PositionInfo info) {
        nodeIndex = info.nodeIndex;
        distanceFromNodePosition = info.distanceFromNodePosition;
        segmentIndex = info.segmentIndex;
    }
}

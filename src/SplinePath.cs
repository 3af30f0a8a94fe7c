using System.Collections.Generic;
using UnityEngine;

public class SplinePath {
    // constant variables
    private readonly PathSegment[] SEGMENTS;
    public readonly float TOTAL_LENGTH;

    /// <summary>
    /// Copies each segment, and sums their lengths into TOTAL_LENGTH.
    /// </summary>
    public SplinePath( List<PathSegment> segments ) {
        SEGMENTS = new PathSegment[ segments.Count ];
        TOTAL_LENGTH = 0.0f;

        for( int index = 0; index < segments.Count; index++ ) {
            SEGMENTS[index] = new PathSegment( segments[index] );
            TOTAL_LENGTH += SEGMENTS[index].TOTAL_LENGTH;
        }
    }

    // DEBUG
    public void DrawGizmo( Transform baseTransform ) {
        foreach( PathSegment segment in SEGMENTS ) {
            segment.DrawGizmo( baseTransform );
        }
    }

    public PointWithOrientation GetTransformOfEndPoint() {
        return SEGMENTS[SEGMENTS.Length - 1].GetTransformOfEndPoint();
    }
    public PointWithOrientation GetTransformOfStartPoint() {
        return SEGMENTS[0].GetTransformOfStartPoint();
    }

    // from parameter, get position coordinate. set operation from passed parameter.
    // if you get the nodes at some loaction, if the location is the exact mid-point(segment) or global mid-point(spline),
    // this func has trouble to decide which side of segment the info is.
    // like a ray in 3D geometry. one point is include which line?
    // e.g.) _______A_______B_______
    // between B to A is first segment_length. and the opposite side is second segment.
    // if you get a node whose pos is B, you can't decide that B is first segment's node or second segmeent's node.
    public bool AdjustPositionInfo( ref PositionInfo info ) {

        // The sign picks which neighbour segment to try when the current one rejects the distance.
        int direction = ( info.distanceFromNodePosition < 0f ? -1 : 1 );

        // when move back using node lerp adjust, the segmentIndex get pre-ahead segment of path.
        // in this situation, adjust on start.
        if( info.segmentIndex < 0 ) {
            // A negative segment index is a request to search backward from the last node of the
            // last segment.
            info.segmentIndex = SEGMENTS.Length - 1;
            info.nodeIndex = -1;
        }

        // Past the last segment means the end of the path; the index wraps to 0 and false is
        // returned.
        if( info.segmentIndex >= SEGMENTS.Length ) {
            info.segmentIndex = 0;
            return false;
        }

        /* ----------------
         * IF adjust to past node on segment, 'false' will be assigned. ( < 0 )
         * about below situation, "0, -2 means index". And 3f is just distance.
         * e.g.) 
         * [segment 0] : 3f dist @ 0 index
         *               3f dist @ 1 index
         *               
         *               (... continue)
         *               0f dist @ last index
         * 
         * [segment 1] : 3f dist @ 0 index
         *               ...
         *               
         *               0f dist @ last index
         *               
         * ~~~~~~~~~~~~~~~~~~~~~~~~
         * If distanceFromNodePosition is over than 0f on last index, true is returned.
         * If distanceFromNodePosition is under than 0f on last index, false is returned.
         * In Addition, in [segment 0], if distanceFromNodePosition is on first index & it's under than 0f, false is returned as well.
         * To get correct segment by return false above, it is neccesary for code to increase segmentIndex.
         * In my opinion, it's reasonable to increase segmentIndex when always it returned false.
         */
        while( !( SEGMENTS[info.segmentIndex].AdjustPositionInfo( ref info ) ) ) {
            // Moves one segment in the travel direction and retries with the leftover distance the
            // segment kept in info.
            info.segmentIndex += direction;
            if( info.segmentIndex >= SEGMENTS.Length ) {
                info.segmentIndex = 0;
                return false;       // 종점. 다음 patterns로 접근.
            }
            if( info.segmentIndex < 0 ) {
                return false;
            }
        }
        return true;
    }

    public PointWithOrientation GetTransformFromPositionInfo( PositionInfo info ) {
        return SEGMENTS[info.segmentIndex].GetTransformFromPositionInfo( info );
    }

    public PositionInfo GetSyncPositionInfo( SplinePath pair, PositionInfo positionOnPair ) {
        float ratio = pair.GetRatioFromPositionInfo( positionOnPair );
        return GetPositionInfoFromRatio( ratio );
    }

    public float GetDistanceFromPositionInfo( PositionInfo info ) {
        float result = 0.0f;

        // calculate for distance by segment's distance
        int index = 0;
        for( ; index < info.segmentIndex; index++ ) {
            result += SEGMENTS[index].TOTAL_LENGTH;
        }

        // calculate by node
        result += SEGMENTS[index].GetDistanceFromPositionInfo( info );
        return result;
    }

    public float GetRatioFromPositionInfo( PositionInfo info ) {
        // A path of zero total length divides by zero here.
        return this.GetDistanceFromPositionInfo( info ) / TOTAL_LENGTH;
    }

    public PositionInfo GetPositionInfoFromRatio( float ratio ) {
        // correct ratio if has a wrong value.
        if( ratio < 0f ) {
            ratio = 0f;
        }
        else if( ratio > 1f ) {
            ratio = 1f;
        }

        float distance = TOTAL_LENGTH * ratio;

        int sectionIndex = 0;
        PositionInfo result;
        try {
            // find section
            for( ; sectionIndex < SEGMENTS.Length - 1 && distance >= SEGMENTS[sectionIndex].TOTAL_LENGTH
                 ; distance -= SEGMENTS[sectionIndex].TOTAL_LENGTH, sectionIndex++ ) ;

            // modify distance by node as dimension of section.
            result = SEGMENTS[sectionIndex].GetPositionInfoFromDistance( distance );

            // manage index of section.
            result.segmentIndex = sectionIndex;
        }
        catch( System.IndexOutOfRangeException e ) {
            throw e;
        }

        return result;
    }

    public PathSegment.PathProperty GetProperty( PositionInfo info ) {
        return SEGMENTS[info.segmentIndex].GetProperty();
    }
}

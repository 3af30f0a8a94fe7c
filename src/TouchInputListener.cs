/*
 * Turns NGUI touch events into board input. GrabLastTouchPosition reports the board cell where a
 * press is released. GrabTouchPositionAndDirection reports the cell where a drag began, plus one
 * of four directions, once the drag passes the captor's distance threshold. TrackingTouch holds a
 * touch's start and latest position for both.
 */
using UnityEngine;

public class GrabLastTouchPosition : NGUIInputListener {
    public delegate void ResultCallback(BoardCoordinate touchPosition);

    protected TrackingTouch touch;
    private readonly ResultCallback onFinish;
    public GrabLastTouchPosition(ResultCallback onFinish) {
        this.onFinish = onFinish;
        this.touch = null;
    }

    public void OnPress(bool pressed) {
        if (pressed == true) {
            this.touch = new TrackingTouch(UICamera.currentTouch.pos);
        }
        else {
            // A release without a recorded press is ignored, and touch is cleared so each press
            // reports only once.
            if (this.touch != null) {
                this.touch.Update(UICamera.currentTouch.pos);
                var position = CommandCaptor.ConvertToBoardCoordinate(this.touch.end);
                this.onFinish(position);
                this.touch = null;
            }
        }
    }

    public void OnDrag(Vector2 delta) { }
    public void OnKey(KeyCode key) { }
}

public class GrabTouchPositionAndDirection : NGUIInputListener {
    public delegate void ResultCallback(BoardCoordinate selectPosition, BoardCoordinate moveDirection);

    private TrackingTouch touch;
    private readonly ResultCallback onFinish;
    public GrabTouchPositionAndDirection(ResultCallback onFinish) {
        this.onFinish = onFinish;
        this.touch = null;
    }

    public void OnPress(bool pressed) {
        if (pressed == true) {
            this.touch = new TrackingTouch(UICamera.currentTouch.pos);
        }
        else {
            // Every release reports zero for both values, including after a drag has already
            // reported.
            this.onFinish(BoardCoordinate.zero, BoardCoordinate.zero);
            this.touch = null;
        }
    }

    public void OnDrag(Vector2 delta) {
        if (this.touch == null)
            return;
        this.touch.Update(UICamera.currentTouch.pos);

        // Compared as squared lengths, so no square root is needed.
        if (this.touch.displacement.sqrMagnitude < CommandCaptor.sqrDragThreshold)
            return;

        var selectPosition = CommandCaptor.ConvertToBoardCoordinate(this.touch.start);
        var direction = CalculateDirection(this.touch.displacement);
        this.onFinish(selectPosition, direction);
        // Clearing touch makes later drag events of the same press return early.
        this.touch = null;
    }

    public void OnKey(KeyCode key) { }

    static BoardCoordinate CalculateDirection(Vector2 direction)
    {
        var x = direction.x;
        var y = direction.y;
        // When the board is mirrored to the world, horizontal motion is flipped first.
        var isMirrored = BoardCoordinate.mirroredToWorld;
        if (isMirrored) x = -x;

        // The two diagonals split the plane into four sectors: (3, 1) gives right, (1, -3) down,
        // (-1, 3) up and (-3, 1) left; on a diagonal, (2, 2) gives up and (2, -2) gives down.
        if (x > y && x > -y)
            return BoardCoordinate.right;
        if (x > y && x <= -y)
            return BoardCoordinate.down;
        if (x <= y && x > -y)
            return BoardCoordinate.up;
        return BoardCoordinate.left;
    }
}

public class TrackingTouch {
    public readonly Vector2 start;
    public TrackingTouch(Vector2 start) {
        this.start = start;
        // end starts equal to start, so displacement is zero until Update is called.
        this.end = start;
    }
    public Vector2 displacement { get { return this.end - this.start; } }
    public Vector2 end { get; private set; }
    public void Update(Vector2 current) {
        this.end = current;
    }
}

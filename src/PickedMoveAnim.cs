/*
 * Move animation for a picked-up object that switches its pickup highlight on when the move starts
 * and off when it ends.
 */
using UnityEngine;

public class PickedMoveAnim : MoveAnim
{
    HighlightableObject highlightableObj;

    public PickedMoveAnim(HighlightableObject highlightableObj, BoardCoordinate moveTo, float duration)
        : base(highlightableObj.transform, moveTo, duration)
    {
        this.highlightableObj = highlightableObj;
    }

    protected override void OnStart()
    {
        // The base call runs first, so the start position is captured before highlighting.
        base.OnStart();
        highlightableObj.Highlight(Highlighter.Event.Pickup, true);
    }

    protected override void OnEnd()
    {
        base.OnEnd();
        highlightableObj.Highlight(Highlighter.Event.Pickup, false);
    }
}

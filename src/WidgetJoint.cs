/*
 * Keeps this object beside the target's left or right edge, margin units away.
 */
using UnityEngine;

public class WidgetJoint : UIWidgetSizeBehaviour
{
    public bool attachToRightOfTarget;
    public int margin;

    protected override void OnTargetSizeChanged(float currentWidth)
    {
        float pivotX;
        pivotX = targetWidget.pivotOffset.x * -1f;

        int signedMargin = margin;
        if (attachToRightOfTarget)
            pivotX += 1;
        else
            signedMargin *= -1;

        // For a center-pivot target 100 wide with margin 10, attaching right gives 0.5*100+10=60,
        // and attaching left gives -60.
        float widgetX = pivotX * currentWidth + signedMargin;

        transform.localPosition = targetPosition + Vector3.right * widgetX;
    }
}

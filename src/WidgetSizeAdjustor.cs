/*
 * Resizes this widget to the target's width plus both margins, and shifts it so the margins
 * surround the target horizontally.
 */
using UnityEngine;

public class WidgetSizeAdjustor : UIWidgetSizeBehaviour
{
    public int leftMargin;
    public int rightMargin;

    private UIWidget myWidget;

    protected override void Start()
    {
        base.Start();

        myWidget = GetComponent<UIWidget>();
    }

    protected override void OnTargetSizeChanged(float currentWidth)
    {
        Vector2 myPivotOffset = myWidget.pivotOffset;
        Vector2 targetPivotOffset = targetWidget.pivotOffset;

        int myWidth = (int)currentWidth + leftMargin + rightMargin;
        int myHeight = (int)myWidget.localSize.y;

        {
            // Example: centered pivots, margins 10 and 20, target width 100 at x 0. The width
            // becomes 130 and x = -5 + 0 + 10 = 5, so the widget spans -60 to 70.
            float widgetX = targetPosition.x
                + (myPivotOffset.x - 1f) * leftMargin
                + (myPivotOffset.x - targetPivotOffset.x) * currentWidth
                + rightMargin * myPivotOffset.x;

            transform.localPosition = Vector3.right * widgetX;
            myWidget.SetDimensions(myWidth, myHeight);
        }
    }
}

/*
 * Base for components that react to targetWidget's width. Each frame the width is compared with
 * the last value seen, starting from 0, and OnTargetSizeChanged runs on any change.
 */
using UnityEngine;

public abstract class UIWidgetSizeBehaviour : MonoBehaviour
{
    public UIWidget targetWidget;

    protected Vector3 targetPosition;
    protected abstract void OnTargetSizeChanged(float currentTargetWidth);

    protected float oldLabelWidth;

    protected virtual void Start()
    {
        // A child of the target uses the target's origin as its anchor; otherwise the target's
        // local position is the anchor.
        if (transform.IsChildOf(targetWidget.transform))
            targetPosition = Vector3.zero;
        else
            targetPosition = targetWidget.transform.localPosition;
    }

    private void Update()
    {
        float currentLabelWidth = targetWidget.localSize.x;

        if (currentLabelWidth == oldLabelWidth)
            return;

        OnTargetSizeChanged(currentLabelWidth);
        oldLabelWidth = currentLabelWidth;
    }
}

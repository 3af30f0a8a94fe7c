/*
 * Routes one drag on this object to one of two NGUI scroll views, picking the horizontal or the
 * vertical one by the direction the drag has taken so far. The views can be inherited from the
 * nearest enabled ancestor instance, either in Awake or through the static CopyFromParent, which
 * adds the component when it is missing. OnDragStart presses the chosen view and keeps it in
 * activeScrollView. Drag, wheel and pan events reach that view only while it is set, and the
 * release in OnPress unpresses and clears it.
 */
using UnityEngine;

/// <summary>
/// 경고 : 이 스크립트는 다른 DualDragScrollView와 연동하는데 사용하지 않는것을 권장함
/// 실수로 DualDragScrollView를 parentComponent로 잡는 일이 없도록 유의
/// </summary>
public class DualDragScrollView : MonoBehaviour
{
    public UIScrollView horizontalScrollView;
    public UIScrollView verticalScrollView;

    public bool disable;

    private UIScrollView activeScrollView;

    void Awake()
    {
        // The parent copy runs first so that the smoothDragStart change below also reaches views
        // inherited from an ancestor.
        CopyFromParent();

        if (horizontalScrollView != null)
            horizontalScrollView.smoothDragStart = false;
        if (verticalScrollView != null)
            verticalScrollView.smoothDragStart = false;
    }

    void OnPress(bool pressed)
    {
        // The press start is ignored because the view can only be chosen once the drag direction
        // is known. On release the chosen view gets the matching Press(false), even if disable was
        // set during the drag.
        if (pressed)
        {
            return;
        }

        if (activeScrollView == null)
            return;

        activeScrollView.Press(false);
        activeScrollView = null;
    }

    void OnDragStart()
    {
        if (disable)
            return;

        Vector2 dragDelta = UICamera.currentTouch.totalDelta;
        activeScrollView = GetActiveScrollView(dragDelta);

        if (activeScrollView == null)
            return;

        activeScrollView.Press(true);
    }

    private UIScrollView GetActiveScrollView(Vector2 dragDelta)
    {
        // Ties go horizontal: a total delta of (5, -5) selects horizontalScrollView.
        bool isDraggingHorizontally = Mathf.Abs(dragDelta.x) >= Mathf.Abs(dragDelta.y);

        if (isDraggingHorizontally)
            return horizontalScrollView;
        else
            return verticalScrollView;
    }

    void OnDrag(Vector2 delta)
    {
        if (IsEnabled())
            activeScrollView.Drag();
    }

    void OnScroll(float delta) // mouse
    {
        if (IsEnabled())
            activeScrollView.Scroll(delta);
    }

    public void OnPan(Vector2 delta) // touchpad
    {
        if (IsEnabled())
            activeScrollView.OnPan(delta);
    }

    private bool IsEnabled()
    {
        return disable == false && activeScrollView != null && NGUITools.GetActive(this);
    }

    public static void CopyFromParent(GameObject target)
    {
        DualDragScrollView drag = target.GetComponent<DualDragScrollView>();

        if (drag != null)
        {
            drag.CopyFromParent();
            return;
        }

        drag = target.AddComponent<DualDragScrollView>();
    }

    private void CopyFromParent()
    {
        Transform parent = transform.parent;

        if (parent == null)
            return;

        // The search starts at the parent, so this instance never copies from itself.
        var parentDrag = parent.GetComponentInParent<DualDragScrollView>();

        bool shouldCopyFromParent = parentDrag != null && parentDrag.isActiveAndEnabled && !parentDrag.disable;

        if (shouldCopyFromParent == false)
            return;

        horizontalScrollView = parentDrag.horizontalScrollView;
        verticalScrollView = parentDrag.verticalScrollView;
    }
}

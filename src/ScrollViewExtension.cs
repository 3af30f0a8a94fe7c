/*
 * Extension methods that bring a widget into view inside its clipping panel. LookAt prefers an
 * enabled UICenterOnChild and otherwise springs the clipped panel toward the target.
 * SetScrollPosition jumps there at once by shifting both the panel's local position and its clip
 * offset, then stops any running spring. Both compute the destination with
 * CalculateTargetPositionRelative, which leaves alone any axis the scroll view cannot move.
 */
using UnityEngine;

public static class ScrollViewExtension
{
	public static void LookAt(this GameObject target)
	{
		bool flag = true;
		UICenterOnChild componentInParent = NGUITools.FindInParents<UICenterOnChild>(target);
		UIPanel componentInParent2 = NGUITools.FindInParents<UIPanel>(target);
		Transform transform = target.transform;
		// Centering is used only when the UICenterOnChild sits inside the found panel's hierarchy;
		// otherwise the panel is sprung directly.
		if (componentInParent != null && componentInParent.enabled && NGUITools.IsChild(componentInParent2.transform, componentInParent.transform) == flag)
		{
			componentInParent.CenterOn(transform);
		}
		else if (componentInParent2 != null && componentInParent2.clipping != 0)
		{
			Vector3 position = CalculateTargetPositionRelative(componentInParent2, transform);
			SpringPanel.Begin(componentInParent2.cachedGameObject, position, 6f);
		}
	}

	private static Vector3 CalculateTargetPositionRelative(UIPanel panel, Transform transform)
	{
		Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
		// Negating the widget center in panel-local space gives the offset that places that center
		// at the panel's origin.
		Vector3 vector = -panel.cachedTransform.InverseTransformPoint(bounds.center);
		UIScrollView component = panel.GetComponent<UIScrollView>();
		if (component == null)
		{
			return vector;
		}
		// Locked axes keep the panel's current local position, so only scrollable axes move.
		if (!component.canMoveHorizontally)
		{
			Vector3 localPosition = panel.cachedTransform.localPosition;
			vector.x = localPosition.x;
		}
		if (!component.canMoveVertically)
		{
			vector.y = panel.cachedTransform.localPosition.y;
		}
		return vector;
	}

	public static void SetScrollPosition(this GameObject target)
	{
		UIPanel componentInParent = NGUITools.FindInParents<UIPanel>(target);
		SetScrollPosition(componentInParent, target.transform);
	}

	public static void SetScrollPosition(this UIPanel panel, Transform target)
	{
		if (panel == null)
		{
			return;
		}
		Vector3 targetPosition = CalculateTargetPositionRelative(panel, target);
		InstantMove(panel, targetPosition);
		DisableSpringPanel(panel);
	}

	private static void InstantMove(UIPanel panel, Vector3 targetPosition)
	{
		Vector3 v = CalculatePanelCenterRelative(panel);
		Vector3 localPosition = panel.cachedTransform.localPosition;
		// This is how far the panel moves; the clip offset shifts the opposite way by the same
		// amount, so a move of (0, 50) lowers clipOffset.y by 50.
		Vector3 vector = targetPosition - v;
		Vector2 clipOffset = panel.clipOffset;
		clipOffset.x -= vector.x;
		clipOffset.y -= vector.y;
		panel.clipOffset = clipOffset;
		panel.cachedTransform.localPosition = localPosition + vector;
	}

	private static Vector3 CalculatePanelCenterRelative(UIPanel panel)
	{
		Vector3[] worldCorners = panel.worldCorners;
		// Corners 0 and 2 are opposite, so their midpoint is the panel's center.
		Vector3 vector = (worldCorners[2] + worldCorners[0]) * 0.5f;
		return -panel.cachedTransform.InverseTransformPoint(vector);
	}

	private static void DisableSpringPanel(UIPanel panel)
	{
		// Stops a running spring so it does not pull the panel away from the instant jump.
		SpringPanel component = panel.GetComponent<SpringPanel>();
		if (!(component == null))
		{
			component.enabled = false;
		}
	}
}

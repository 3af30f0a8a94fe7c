// Stand-in replacing NGUI's layout and scrolling parts (UIGrid, UITable, UIWrapContent, UIPanel,
// UIScrollView, UICenterOnChild, SpringPanel). Grids and tables set their children's
// localPositions; panels keep depth, alpha and the clip region; scroll views move their panel.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;
	public bool repositionNow;

	/// <summary>The children that take part in the layout, in layout order.</summary>
	public List<Transform> GetChildList()
	{
		return UIGrid.ChildList(transform, hideInactive, (int)sorting, onCustomSort);
	}

	/// <summary>The children in layout order; sorting counts None, Alphabetic, Horizontal, Vertical, Custom.</summary>
	internal static List<Transform> ChildList(Transform parent, bool hideInactive, int sorting, System.Comparison<Transform> onCustomSort)
	{
		var list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			var t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == 1) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == 2) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == 3) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == 4 && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>Cells left to right then top to bottom (or the other way for Vertical);
	/// maxPerLine 0 keeps everything on one line.</summary>
	public virtual void Reposition()
	{
		repositionNow = false;
		var list = GetChildList();
		for (int i = 0; i < list.Count; ++i)
		{
			var t = list[i];
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else
			{
				int line = maxPerLine > 0 ? i / maxPerLine : 0, cell = maxPerLine > 0 ? i % maxPerLine : i;
				if (arrangement == Arrangement.Horizontal) { pos.x = cell * cellWidth; pos.y = -line * cellHeight; }
				else { pos.x = line * cellWidth; pos.y = -cell * cellHeight; }
			}
			t.localPosition = pos;
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;
	public bool repositionNow;

	public List<Transform> GetChildList()
	{
		return UIGrid.ChildList(transform, hideInactive, (int)sorting, onCustomSort);
	}

	protected virtual void Start() { Reposition(); }

	protected virtual void LateUpdate()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>Rows of `columns` cells (0: one row), each cell as large as the widgets under its
	/// child, top-left aligned, rows going down (or up).</summary>
	public virtual void Reposition()
	{
		repositionNow = false;
		var list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(list.Count, 1);
		int rows = (list.Count + cols - 1) / cols;
		var bounds = new Bounds[list.Count];
		var colWidth = new float[cols];
		var rowHeight = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int r = 0, i = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && i < list.Count; ++c, ++i)
			{
				Vector3 pos = list[i].localPosition;
				Vector3 scale = list[i].localScale;
				pos.x = padding.x + x - bounds[i].min.x * scale.x;
				pos.y = direction == Direction.Down
					? -(padding.y + y) - bounds[i].max.y * scale.y
					: padding.y + y - bounds[i].min.y * scale.y;
				list[i].localPosition = pos;
				x += colWidth[c] * scale.x + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal;
	protected bool mFirstTime = true;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null) mPanel.onClipMove = p => WrapContent();
		mFirstTime = false;
	}

	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return mScroll.movement == UIScrollView.Movement.Horizontal || mScroll.movement == UIScrollView.Movement.Vertical;
	}

	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions();
	}

	public void SortAlphabetically()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		ResetChildPositions();
	}

	void CollectChildren()
	{
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
	}

	/// <summary>Item i sits at i * itemSize to the right (horizontal) or downwards (vertical).</summary>
	protected virtual void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(mChildren[i], i);
		}
	}

	/// <summary>Items that left the visible area by more than half the list's span jump to the
	/// other end, provided their new index lies in minIndex..maxIndex (equal bounds: no limit).</summary>
	public virtual void WrapContent()
	{
		if (mPanel == null || mTrans == null) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int j = 0; j < 4; ++j) corners[j] = mTrans.InverseTransformPoint(corners[j]);
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		bool allWithinRange = true;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			if (extents > 0f && Mathf.Abs(distance) > extents)
			{
				float shift = distance < 0f ? extents * 2f : -extents * 2f;
				while (Mathf.Abs(distance) > extents)
				{
					if (mHorizontal) pos.x += shift; else pos.y += shift;
					distance += shift;
				}
				int real = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
				if (minIndex == maxIndex || (minIndex <= real && real <= maxIndex))
				{
					t.localPosition = pos;
					UpdateItem(t, i);
				}
				else allWithinRange = false;
			}
			else if (mFirstTime) UpdateItem(t, i);
		}
		if (mScroll != null) mScroll.restrictWithinPanel = !allWithinRange;
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = Mathf.RoundToInt((mHorizontal ? item.localPosition.x : item.localPosition.y) / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Clipping mClipping = Clipping.None;
	// Clip centre (x, y) and size (z, w) in the panel's local space, before clipOffset.
	// An unclipped panel covers a 720x1280 portrait screen.
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 720f, 1280f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	public OnClippingMoved onClipMove;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Clipping clipping { get { return mClipping; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	public Vector4 finalClipRegion { get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); } }
	public float width { get { return mClipRange.z; } }

	/// <summary>Clip region corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			return new[] {
				transform.TransformPoint(new Vector3(x0, y0, 0f)), transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)), transform.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool smoothDragStart = true;
	public float scrollWheelFactor = 0.25f;

	bool mPressed;
	bool mHaveStart;
	Vector3 mStartPosition;
	Vector2 mStartOffset;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	/// <summary>The widgets under the scroll view, in its local space.</summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	void Awake() { RememberStart(); }

	void RememberStart()
	{
		if (mHaveStart) return;
		mHaveStart = true;
		mStartPosition = transform.localPosition;
		var p = panel;
		mStartOffset = p != null ? p.clipOffset : Vector2.zero;
	}

	public void InvalidateBounds() { }

	/// <summary>Back to where the view started: content at the beginning of the clip region.</summary>
	public void ResetPosition()
	{
		RememberStart();
		var p = panel;
		var sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStartPosition;
		if (p != null) p.clipOffset = mStartOffset;
	}

	/// <summary>Moves the content by `relative` while the clip region stays put on screen.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		var p = panel;
		if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
	}

	/// <summary>Pulls the content back so it does not leave the clip region where it can be
	/// helped; returns whether it moved.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		var p = panel;
		if (p == null || p.clipping == UIPanel.Clipping.None) return false;
		Bounds b = bounds;
		Vector4 r = p.finalClipRegion;
		Vector3 offset = Vector3.zero;
		if (canMoveHorizontally) offset.x = Constrain(b.min.x, b.max.x, r.x - r.z * 0.5f, r.x + r.z * 0.5f, true);
		if (canMoveVertically) offset.y = Constrain(b.min.y, b.max.y, r.y - r.w * 0.5f, r.y + r.w * 0.5f, false);
		if (offset.sqrMagnitude < 0.0001f) return false;
		if (instant) MoveRelative(offset);
		else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		return true;
	}

	// Content smaller than the region sticks to its start (left / top); larger content may not
	// leave a gap at either edge.
	static float Constrain(float min, float max, float regionMin, float regionMax, bool horizontal)
	{
		if (max - min <= regionMax - regionMin) return horizontal ? regionMin - min : regionMax - max;
		if (min > regionMin) return regionMin - min;
		if (max < regionMax) return regionMax - max;
		return 0f;
	}

	public void Press(bool pressed)
	{
		if (!enabled) return;
		if (pressed)
		{
			mPressed = true;
			var sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
		}
		else if (mPressed)
		{
			mPressed = false;
			if (restrictWithinPanel) RestrictWithinBounds(false);
		}
	}

	/// <summary>Follows the current touch's last movement along the allowed axes.</summary>
	public void Drag()
	{
		if (!enabled || !mPressed || UICamera.currentTouch == null) return;
		Vector2 d = UICamera.currentTouch.delta;
		MoveRelative(new Vector3(canMoveHorizontally ? d.x : 0f, canMoveVertically ? d.y : 0f, 0f));
	}

	public void Scroll(float delta)
	{
		if (!enabled) return;
		float amount = delta * scrollWheelFactor * 100f;
		MoveRelative(canMoveVertically ? new Vector3(0f, -amount, 0f) : new Vector3(amount, 0f, 0f));
		if (restrictWithinPanel) RestrictWithinBounds(true);
	}

	public void OnPan(Vector2 delta)
	{
		if (!enabled) return;
		MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
		if (restrictWithinPanel) RestrictWithinBounds(true);
	}
}

/// <summary>Springs a scroll view so that a chosen child ends up at the centre of its panel.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;
	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		var p = NGUITools.FindInParents<UIPanel>(gameObject);
		if (p == null || target == null) return;
		Vector3[] corners = p.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		Transform pt = p.cachedTransform;
		// The panel moves by the target's distance from the centre, in the panel's parent space.
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(panelCenter);
		var scroll = p.GetComponent<UIScrollView>();
		if (scroll != null)
		{
			if (!scroll.canMoveHorizontally) offset.x = 0f;
			if (!scroll.canMoveVertically) offset.y = 0f;
		}
		offset.z = 0f;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin(p.cachedGameObject, pt.localPosition - Vector3.Scale(offset, pt.localScale), springStrength).onFinished = onFinished;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}

/// <summary>Moves a panel towards `target` (its localPosition) a bit each frame, keeping the clip
/// region in place, and calls onFinished when it arrives.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		float t = 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime);
		Vector3 after = Vector3.Lerp(before, target, t);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		var scroll = GetComponent<UIScrollView>();
		var p = GetComponent<UIPanel>();
		if (scroll != null) scroll.MoveRelative(after - before);
		else
		{
			transform.localPosition = after;
			if (p != null) p.clipOffset = p.clipOffset - new Vector2(after.x - before.x, after.y - before.y);
		}
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

/*
 * Recycles a fixed set of child items along a scroll panel, but leaves an item where it is when
 * moving it would land outside minIndex to maxIndex. Any such blocked item turns on the scroll
 * view's restriction to the panel, so scrolling stops at the list ends. The scroll bounds are
 * recalculated after each pass.
 */
using UnityEngine;

public class UIWrapContentMod : UIWrapContent {
    public override void WrapContent() {

		// Half the span of all children; e.g. 10 items of size 100 give 500, so an item is moved
		// once it is more than 500 from the panel centre.
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;

		for (int j = 0; j < 4; ++j)
		{
			Vector3 w = corners[j];
			// Panel corners are converted to this transform's local space so they compare directly
			// with child local positions.
			w = mTrans.InverseTransformPoint(w);
			corners[j] = w;
		}

		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

		bool allWithinRange = true;
		float ext2 = extents * 2f;

		if (mHorizontal)
		{
			float min = corners[0].x - itemSize;
			float max = corners[2].x + itemSize;

			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren[i];
				float distance = t.localPosition.x - center.x;

				if (distance < -extents)
				{
					Vector3 pos = t.localPosition;
					// Jumps by the whole span until the item is back near the centre, e.g. from
					// -600 to 400 with a span of 1000.
					do {
						pos.x = pos.x + ext2;
						distance = pos.x - center.x;
					} while (distance < -extents);
					// Index of the new position in item sizes, e.g. 400 with size 100 gives 4.
					int real = Mathf.RoundToInt(pos.x / itemSize);
					// Equal minIndex and maxIndex mean no limit.
					if (minIndex == maxIndex || (minIndex <= real && real <= maxIndex)) {
						t.localPosition = pos;
						UpdateItem(t, i);
					} else {
						allWithinRange = false;
					}
				}
				else if (distance > extents)
				{
					Vector3 pos = t.localPosition;
					do {
						pos.x = pos.x - ext2;
						distance = pos.x - center.x;
					} while (distance > extents);
					int real = Mathf.RoundToInt(pos.x / itemSize);
					if (minIndex == maxIndex || (minIndex <= real && real <= maxIndex)) {
						t.localPosition = pos;
						UpdateItem(t, i);
					} else {
						allWithinRange = false;
					}
				}
				else if (mFirstTime) UpdateItem(t, i);

				// Hides items more than one item size outside the visible area, but never one that
				// is being pressed.
				if (cullContent)
				{
					distance += mPanel.clipOffset.x - mTrans.localPosition.x;
					if (!UICamera.IsPressed(t.gameObject))
						NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
				}
			}
		}
		else
		{
			// The vertical branch repeats the same steps on the y axis.
			float min = corners[0].y - itemSize;
			float max = corners[2].y + itemSize;

			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren[i];
				float distance = t.localPosition.y - center.y;

				if (distance < -extents)
				{
					Vector3 pos = t.localPosition;
					do {
						pos.y = pos.y + ext2;
						distance = pos.y - center.y;
					} while (distance < -extents);
					int real = Mathf.RoundToInt(pos.y / itemSize);
					if (minIndex == maxIndex || (minIndex <= real && real <= maxIndex)) {
						t.localPosition = pos;
						UpdateItem(t, i);
					} else {
						allWithinRange = false;
					}
				}
				else if (distance > extents)
				{
					Vector3 pos = t.localPosition;
					do {
						pos.y = pos.y - ext2;
						distance = pos.y - center.y;
					} while (distance > extents);
					int real = Mathf.RoundToInt(pos.y / itemSize);
					if (minIndex == maxIndex || (minIndex <= real && real <= maxIndex)) {
						t.localPosition = pos;
						UpdateItem(t, i);
					} else {
						allWithinRange = false;
					}
				}
				else if (mFirstTime) UpdateItem(t, i);

				if (cullContent)
				{
					distance += mPanel.clipOffset.y - mTrans.localPosition.y;
					if (!UICamera.IsPressed(t.gameObject))
						NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
				}
			}
		}
		// Restricts when any move was blocked, so the scroll view cannot run past the first or
		// last item.
		mScroll.restrictWithinPanel = !allWithinRange;
		mScroll.InvalidateBounds();
    }
}

/*
 * Base for list entries that copy drag-scroll behavior from their parent on Start and receive
 * their data through Set.
 */
using UnityEngine;

public abstract class SimpleListElementPresenter<T> : MonoBehaviour
{
	[SerializeField]
	private bool attachDragScrollViewScript = true;

	private void Start()
	{
		if (attachDragScrollViewScript)
		{
			DualDragScrollView.CopyFromParent(base.gameObject);
		}
	}

	public abstract void Set(int index, T source);
}

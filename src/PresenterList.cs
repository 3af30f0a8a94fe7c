/*
 * Read-only list of presenter components cloned from a template under a root object and recycled
 * through an object pool. Resize grows by taking instances from the pool and naming them by index,
 * or shrinks by deactivating and returning the last ones; either way it then asks an arranger to
 * lay them out again. The arranger is picked from whichever UIGrid, UIWrapContent or UITable is on
 * the root, in that order, adding a UITable if none is present. The IList mutators throw, so
 * contents change only through Resize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PresenterList<T> : IList<T>, IEnumerable, ICollection<T>, IEnumerable<T> where T : MonoBehaviour
{
	private interface ListArranger
	{
		void Sort();
	}

	/// <summary>
	/// Switches the grid to alphabetic sorting so the zero-padded index names set the order; Sort
	/// only flags the grid to reposition later.
	/// </summary>
	private class UIGridArranger : ListArranger
	{
		private UIGrid grid;

		public UIGridArranger(UIGrid grid)
		{
			this.grid = grid;
			grid.sorting = UIGrid.Sorting.Alphabetic;
		}

		public void Sort()
		{
			grid.repositionNow = true;
		}
	}

	private class UIWrapContentArranger : ListArranger
	{
		private UIWrapContent wrap;

		public UIWrapContentArranger(UIWrapContent wrap)
		{
			this.wrap = wrap;
		}

		/// <summary>
		/// Unlike the grid and table, wrap content is re-sorted and re-wrapped immediately instead
		/// of through a flag.
		/// </summary>
		public void Sort()
		{
			wrap.SortAlphabetically();
			wrap.WrapContent();
		}
	}

	/// <summary>
	/// Like the grid arranger: alphabetic sorting on the names, with repositionNow deferring the
	/// layout.
	/// </summary>
	private class UITableArranger : ListArranger
	{
		private UITable table;

		public UITableArranger(UITable table)
		{
			this.table = table;
			table.sorting = UITable.Sorting.Alphabetic;
		}

		public void Sort()
		{
			table.repositionNow = true;
		}
	}

	private readonly T template;

	private GameObject childRoot;

	private ListArranger arranger;

	private List<T> children;

	private ObjectPool<T> pool;

	public int Count
	{
		get
		{
			if (children != null)
			{
				return children.Count;
			}
			return 0;
		}
	}

	/// <summary>
	/// Reads go to the public indexer; writes are refused because the list is read-only.
	/// </summary>
	T IList<T>.this[int index]
	{
		get
		{
			return this[index];
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	bool ICollection<T>.IsReadOnly
	{
		get
		{
			return true;
		}
	}

	public T this[int index]
	{
		get
		{
			// An index that IsOutOfIndex rejects returns null instead of throwing.
			if (children.IsOutOfIndex(index))
			{
				return null;
			}
			return children[index];
		}
	}

	/// <summary>
	/// Loads the template from the asset bundle as a .prefab entry by path, then continues in the
	/// template constructor.
	/// </summary>
	public PresenterList(string templatePath, GameObject childRoot)
		: this(SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<T>(templatePath, false, new string[1] { ".prefab" }), childRoot)
	{
	}

	public PresenterList(T template, GameObject childRoot)
	{
		this.template = template;
		this.childRoot = childRoot;
		arranger = CreateArranger(childRoot);
		children = new List<T>();
		// CreateNewChild is handed to the pool as its factory, so new instances are cloned from
		// the template under childRoot.
		pool = new ObjectPool<T>(CreateNewChild, 0, childRoot.transform);
	}

	public void Refresh()
	{
		foreach (T child in children)
		{
			child.SendMessage("RefreshGUI", SendMessageOptions.DontRequireReceiver);
		}
		RearrangeChildren();
	}

	private static ListArranger CreateArranger(GameObject subject)
	{
		UIGrid component = subject.GetComponent<UIGrid>();
		if (component != null)
		{
			return new UIGridArranger(component);
		}
		UIWrapContent component2 = subject.GetComponent<UIWrapContent>();
		if (component2 != null)
		{
			return new UIWrapContentArranger(component2);
		}
		UITable uITable = subject.GetComponent<UITable>();
		if (uITable == null)
		{
			uITable = subject.AddComponent<UITable>();
		}
		return new UITableArranger(uITable);
	}

	public void Resize(int numChildren)
	{
		if (children.Count < numChildren)
		{
			// Example: going from 2 children to 5 adds indices 2 to 4; going from 5 to 2 removes
			// the last three.
			AddChildren(children.Count, numChildren);
		}
		else if (children.Count > numChildren)
		{
			RemoveChildren(children.Count, numChildren);
		}
		RearrangeChildren();
	}

	private T CreateNewChild()
	{
		GameObject gameObject = NGUITools.AddChild(childRoot, template.gameObject);
		return gameObject.GetComponent<T>();
	}

	private void AddChildren(int from, int to)
	{
		if (from >= to)
		{
			return;
		}
		for (int i = from; i < to; i++)
		{
			T val = pool.Get();
			val.gameObject.SetActive(true);
			// Names like "007.item" sort alphabetically in index order, which the alphabetic
			// arrangers use as layout order.
			val.name = i.ToString("D3") + ".item";
			val.transform.parent = childRoot.transform;
			children.Add(val);
		}
	}

	private void RemoveChildren(int from, int to)
	{
		if (from <= to)
		{
			return;
		}
		int num = from - to;
		for (int i = 0; i < num; i++)
		{
			// Always takes the last child, so surviving children keep their indices and names.
			int index = children.Count - 1;
			T val = children[index];
			val.gameObject.SetActive(false);
			pool.Return(children[index]);
			children.RemoveAt(index);
		}
	}

	public void SortByName()
	{
		// Reorders only the internal list and therefore the indices, not the layout in the scene.
		children.Sort((T left, T right) => string.Compare(left.name, right.name));
	}

	public void RearrangeChildren()
	{
		arranger.Sort();
	}

	public int IndexOf(T item)
	{
		return children.IndexOf(item);
	}

	public bool Contains(T item)
	{
		return children.Contains(item);
	}

	/// <summary>
	/// Yields over the live list, so a Resize during enumeration makes the List enumerator throw.
	/// </summary>
	public IEnumerator<T> GetEnumerator()
	{
		foreach (T child in children)
		{
			yield return child;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	void IList<T>.Insert(int index, T item)
	{
		throw new NotSupportedException();
	}

	void IList<T>.RemoveAt(int index)
	{
		throw new NotSupportedException();
	}

	void ICollection<T>.Add(T item)
	{
		throw new NotSupportedException();
	}

	void ICollection<T>.Clear()
	{
		throw new NotSupportedException();
	}

	void ICollection<T>.CopyTo(T[] array, int arrayIndex)
	{
		// The one ICollection member that works, copying children in their current index order.
		children.CopyTo(array, arrayIndex);
	}

	bool ICollection<T>.Remove(T item)
	{
		throw new NotSupportedException();
	}
}

/*
 * Base for components that mirror a data list as presenter elements. Refresh resizes a lazily
 * created PresenterList to the source count and hands each element its index and item. It then
 * asks an enclosing UITable to reposition.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SimpleListPresenter<Data, ListElementPresenter> : MonoBehaviour where ListElementPresenter : SimpleListElementPresenter<Data>
{
	[SerializeField]
	private GameObject childRoot;

	[SerializeField]
	private ListElementPresenter template;

	[SerializeField]
	private string namePrefix;

	protected PresenterList<ListElementPresenter> list;

	protected abstract IList<Data> source { get; }

	/// <summary>
	/// Editor Reset makes this object the default child root.
	/// </summary>
	private void Reset()
	{
		childRoot = base.gameObject;
	}

	protected virtual void Refresh()
	{
		Set();
		UpdateTable();
	}

	private void UpdateTable()
	{
		// The search starts at the parent, so a UITable on this object itself is not used.
		UITable componentInParent = base.transform.parent.GetComponentInParent<UITable>();
		if (!(componentInParent == null))
		{
			componentInParent.repositionNow = true;
		}
	}

	private void Set()
	{
		if (list == null)
		{
			list = new PresenterList<ListElementPresenter>(template, childRoot);
		}
		IList<Data> source = this.source;
		// A null source removes every element.
		if (source == null)
		{
			list.Resize(0);
			return;
		}
		list.Resize(source.Count);
		for (int i = 0; i < list.Count; i++)
		{
			if (!string.IsNullOrEmpty(namePrefix))
			{
				ListElementPresenter listElementPresenter = list[i];
				// Prefix "row" gives names like "row_004.item"; an empty prefix keeps the
				// PresenterList names.
				listElementPresenter.name = namePrefix + "_" + i.ToString("D3") + ".item";
			}
			list[i].Set(i, source[i]);
		}
	}
}

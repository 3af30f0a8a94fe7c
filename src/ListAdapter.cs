using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows a list of implementations (TImpl) as a list of their interface (TI) without copying:
/// reads and writes go to the source list, and an element written through the view must be a TImpl.
/// </summary>
public class ListAdapter<TI, TImpl> : IList<TI> where TImpl : TI
{
	private readonly IList<TImpl> source;

	private ListAdapter(IList<TImpl> source)
	{
		this.source = source;
	}

	/// <summary>
	/// The view of source, or null when source is null.
	/// </summary>
	public static IList<TI> Adapt(IList<TImpl> source)
	{
		return source == null ? null : new ListAdapter<TI, TImpl>(source);
	}

	public TI this[int index]
	{
		get { return source[index]; }
		set { source[index] = (TImpl)(object)value; }
	}

	public int Count
	{
		get { return source.Count; }
	}

	public bool IsReadOnly
	{
		get { return source.IsReadOnly; }
	}

	public void Add(TI item)
	{
		source.Add((TImpl)(object)item);
	}

	public void Clear()
	{
		source.Clear();
	}

	public bool Contains(TI item)
	{
		return IndexOf(item) >= 0;
	}

	public void CopyTo(TI[] array, int arrayIndex)
	{
		for (int i = 0; i < source.Count; i++)
			array[arrayIndex + i] = source[i];
	}

	public IEnumerator<TI> GetEnumerator()
	{
		foreach (TImpl item in source)
			yield return item;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public int IndexOf(TI item)
	{
		for (int i = 0; i < source.Count; i++)
		{
			if (EqualityComparer<TI>.Default.Equals(source[i], item))
				return i;
		}
		return -1;
	}

	public void Insert(int index, TI item)
	{
		source.Insert(index, (TImpl)(object)item);
	}

	public bool Remove(TI item)
	{
		int index = IndexOf(item);
		if (index < 0)
			return false;
		source.RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		source.RemoveAt(index);
	}
}

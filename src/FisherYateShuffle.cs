using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Example
/// 
/// FisherYateShuffle shuffle = new FisherYateShuffle(Random.Range);
/// IList<int> l = new List<int>() { 1, 2, 3, 4, 5, 6 };
/// foreach (var i in shuffle.RandomDraw(l))
///     Debug.Log(i);
///
/// </summary>
public class FisherYateShuffle
{
	private RandomFunction random;
	public FisherYateShuffle(RandomFunction random)
	{
		this.random = random;
	}

	/// <summary>
	/// Yields lazily: indices are drawn as the caller iterates, so the list must not change size
	/// during enumeration or reads may go out of range.
	/// </summary>
	public IEnumerable<T> RandomDraw<T>(IList<T> source)
	{
		IEnumerable<int> indexer = GenerateRandomIndexer(source.Count);
		foreach (int i in indexer)
			yield return source[i];
	}

	private IEnumerable<int> GenerateRandomIndexer(int range)
	{
		if (range <= 0)
			yield break;
		var indices = new int[range];
		for (int a = 0; a < indices.Length; a++)
			indices[a] = a;
		for (int i = indices.Length - 1; i > 0; i--)
		{
			// The upper bound is passed as i + 1. With an exclusive-max random such as Unity's int
			// Random.Range, slot i can be picked for itself, which keeps the draw uniform.
			var randomIndex = random(0, i + 1);
			yield return indices[randomIndex];
			// Moving the drawn index to the tail keeps it out of later draws, because the range
			// shrinks by one each round.
			Util.Swap(ref indices[i], ref indices[randomIndex]);
		}

		// After the loop only slot 0 remains undrawn, so every index is yielded exactly once.
		yield return indices[0];
	}

	public IList<T> ShuffledCopy<T>(IEnumerable<T> source)
	{
		var result = new List<T>();

		foreach (var sourceElement in source)
		{
			if (result.Count == 0)
			{
				result.Add(sourceElement);
				continue;
			}

			// The max here is Count + 1, which is exclusive in int Random.Range, so index == Count
			// means the new element stays at the end.
			int index = random(0, result.Count + 1);
			if (index == result.Count)
			{
				result.Add(sourceElement);
				continue;
			}

			// The displaced element moves to the end and the new one takes its slot, an inside-out
			// shuffle.
			result.Add(result[index]);
			result[index] = sourceElement;
		}
		return result;
	}

	public delegate int RandomFunction(int rangeMin, int rangeMax);
}

using UnityEngine;

/// <summary>
/// A Unity-like Random class with reproducible random generation.
/// </summary>
public class ManagedRandom
{
	public readonly int seed;
	readonly System.Random random;

	public ManagedRandom(int seed)
	{
		this.seed = seed;
		random = new System.Random(seed);
	}

	public int Get(int max)
	{
		return Get(0, max);
	}

	/// <summary>
	/// Max is exclusive. The same seed always yields the same sequence.
	/// </summary>
	public int Get(int min, int max)
	{
		return random.Next(min, max);
	}
}

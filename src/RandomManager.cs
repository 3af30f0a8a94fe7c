/*
 * Gives seeded random numbers through ManagedRandom, plus unseeded ones from Unity's Random; the
 * unmanaged calls never advance the seeded sequence.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RandomManager : PassiveSingleton< RandomManager >
{
	private readonly ManagedRandom managed;

	public RandomManager( int seed )
	{
		this.managed = new ManagedRandom( seed );
	}

	protected override RandomManager passiveInstance { get { return this; } }

	public int Get( int range )
	{
		return this.managed.Get( range );
	}

	public int Get( int min, int max )
	{
		return this.managed.Get( min, max );
	}

	public T Select<T>( params T[] candidates )
	{
		return Select( ( IList< T > )candidates );
	}

	public T Select<T>( IList< T > candidates )
	{
		// A single candidate is returned without drawing, so the seeded sequence does not advance.
		if ( candidates.Count == 1 ) return candidates[ 0 ];

		int index = this.managed.Get( candidates.Count );
		return candidates[ index ];
	}

	/// <summary>
	/// Unity's integer Range excludes the max, so this returns 0 to range - 1; the float overload
	/// includes both bounds.
	/// </summary>
	public int GetUnmanaged( int range )
	{
		return UnityEngine.Random.Range( 0, range );
	}

	public int GetUnmanaged( int min, int max )
	{
		return UnityEngine.Random.Range( min, max );
	}

    public float GetUnmanaged(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}

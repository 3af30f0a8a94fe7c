/*
 * Keeps inactive sound GameObjects under one root that persists across scenes, grouped by resource
 * path, so they can be reused instead of loaded again. GetObject takes the most recently pooled
 * object for a path or builds a new one. PoolObject parks an object under the path stored in its
 * PoolableObjectProperty. New objects come from an asset-bundle prefab first, or are built around
 * a bare audio clip.
 */
using UnityEngine;
using System.Collections.Generic;

internal class SoundPool : SingletonWithoutMono<SoundPool>
{
	/// <summary>
	/// Created when the type is initialized. The constructor marks it DontDestroyOnLoad.
	/// </summary>
	private static GameObject rootPool = new GameObject("SoundPoolObject");
	private static readonly Dictionary<string, LinkedList<GameObject>> pool = new Dictionary<string, LinkedList<GameObject>>();

	public SoundPool()
	{
		Object.DontDestroyOnLoad (SoundPool.rootPool);
	}

	public void Reset()
	{
		pool.Clear ();
		Transform root = SoundPool.rootPool.transform;
		// Object.Destroy takes effect only after the current update, so childCount stays steady
		// while this loop runs.
		for (int i = 0; i < root.childCount; i++)
		{
			Object.Destroy(root.GetChild(i).gameObject);
		}
	}

	public void ReserveObject( string resourceFilePath, int numberOfItems = 1 )
	{
		for( int i = 0; i < numberOfItems; i++ )
		{
			GameObject instance = Instantiate( resourceFilePath );
			PoolObject( instance );
		}
	}

	public GameObject GetObject( string resourceFilePath )
	{
		GameObject instance = null;

		// On a miss, Instantiate may return null when neither a prefab nor a clip is found.
		if ( !pool.ContainsKey( resourceFilePath ) || pool[ resourceFilePath ].Count == 0 )
		{
			instance = Instantiate( resourceFilePath );
		}
		else
		{
			// Last in, first out: the most recently pooled object is handed out again.
			instance = pool[ resourceFilePath ].Last.Value;
			pool[ resourceFilePath ].RemoveLast();

			instance.SetActive ( true );
			// Detached from the pool root; SoundManager.Play reparents it under a category.
			instance.transform.parent = null;
		}

		return instance;
	}

	public void PoolObject( GameObject gameObject )
	{
		PoolableObjectProperty props = gameObject.GetComponent<PoolableObjectProperty>();
		if ( props == null )
		{
			// Objects without a PoolableObjectProperty have no pool key, so they are destroyed
			// instead of kept.
			Object.Destroy( gameObject );
			return;
		}

		gameObject.SetActive( false );
		gameObject.transform.parent = SoundPool.rootPool.transform;

		string resourcePath = props.GetPooledResourceName();
		if ( !pool.ContainsKey( resourcePath ) )
		{
			pool.Add( resourcePath, new LinkedList<GameObject>() );
		}	
		pool[ resourcePath ].AddLast( gameObject );
	}

	private GameObject Instantiate( string resourceFilePath )
	{
		GameObject gameObject = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(resourceFilePath, true, true);
		if (gameObject != null)
		{
			return gameObject;
		}

		// The fallback looks only for .mp3 and .wav clips.
		Object resource = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<Object>(resourceFilePath, false, ".mp3", ".wav");
		if (resource == null)
		{
			return null;
		}

		gameObject = GameObjectHelper.GetEmptyObject( "empty" );
		AudioSource audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = resource as AudioClip;

		PoolableObjectProperty props = gameObject.AddComponent<PoolableObjectProperty>();
		// Tags the new object with the path it was requested under, so PoolObject files it under
		// the same key that GetObject looks up.
		props.SetPooledResourceName( resourceFilePath );
		return gameObject;
	}
}

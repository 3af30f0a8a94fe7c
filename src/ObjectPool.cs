/*
 * Keeps inactive Component instances in a FIFO queue for reuse. Return deactivates an instance and
 * parents it under the container. Get reactivates the oldest one and detaches it to the scene
 * root, or calls the factory when the queue is empty. Clear destroys only the queued instances,
 * not the ones handed out.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool<T> where T : Component
{
	public delegate T CreateNewInstance();

	private readonly CreateNewInstance createNewInstance;
	private readonly Transform container;

	private Queue<T> pool;

	public ObjectPool(CreateNewInstance createNewInstance) : this(createNewInstance, 0, null)
	{
	}

	public ObjectPool(CreateNewInstance createNewInstance, int initialCapacity) : this(createNewInstance, initialCapacity, null)
	{
	}

	public ObjectPool(CreateNewInstance createNewInstance, int initialCapacity, Transform container)
	{
		// initialCapacity only presizes the queue, and no instances are created up front.
		this.pool = new Queue<T>(initialCapacity);
		this.container = container ?? ObjectPoolManager.pooledObjectRoot;
		this.createNewInstance = createNewInstance;
	}

	public T Get()
	{
		if (this.pool.Count > 0)
		{
			T item = this.pool.Dequeue();
			item.gameObject.SetActive(true);
			item.transform.parent = null;
			return item;
		}

		return this.createNewInstance();
	}

	public void Return(T obj)
	{
		// An object already destroyed throws MissingReferenceException here; it is swallowed, and
		// the object is not queued.
		try
		{
			obj.gameObject.SetActive(false);
			obj.transform.parent = container;
			this.pool.Enqueue(obj);
		}
		catch (MissingReferenceException)
		{
		}
	}

	public void Clear()
	{
		while (this.pool.Count > 0)
		{
			T item = this.pool.Dequeue();
			Object.Destroy(item.gameObject);
		}
	}
}

/*
 * Reference-counts the activation of a GameObject. Activate shows it only for the first holder,
 * and each Dispose counts down and hides it at zero; for example, two Activate calls need two
 * Dispose calls.
 */
using System;
using UnityEngine;

public class DisposableGameObject : MonoBehaviour, IDisposable
{
	private int referenceCount = 0;

	public static DisposableGameObject Activate(GameObject target)
	{
		DisposableGameObject dgo = target.GetOrAddComponent<DisposableGameObject>();
		if (dgo.referenceCount == 0)	
			target.SetActive(true);
		dgo.referenceCount += 1;
		return dgo;
	}

	public void Dispose()
	{
		--referenceCount;
		if (referenceCount <= 0)
		{
			referenceCount = 0;
			this.gameObject.SetActive(false);
		}
	}
}

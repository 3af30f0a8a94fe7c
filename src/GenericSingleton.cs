using UnityEngine;

/// <summary>
/// A MonoBehaviour singleton. Instance finds the component in the scene, or, when the scene holds
/// none (LazyInvokeCallback, ClientHashData), creates a GameObject named after the type and adds it.
/// The found object is cached until it is destroyed. Subclasses keep their own Awake/OnDestroy.
/// </summary>
public class GenericSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// Unity's == treats a destroyed object as null, so a singleton left behind by a scene
			// change is looked up again.
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}

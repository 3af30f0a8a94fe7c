/// <summary>
/// A singleton that never creates itself: the object registers as Instance when it is constructed
/// and unregisters on Dispose. Instance is null while nothing is registered (check hasInstance).
/// T is usually the interface the object is reached through (LocalPlayerController,
/// OperationRequester), so the subclass hands itself over through passiveInstance.
/// </summary>
public abstract class PassiveSingleton<T> where T : class
{
	private static T instance;

	public static T Instance
	{
		get { return instance; }
	}

	public static bool hasInstance
	{
		get { return instance != null; }
	}

	protected abstract T passiveInstance { get; }

	protected PassiveSingleton()
	{
		// The newest object replaces an earlier one that was never disposed.
		instance = passiveInstance;
	}

	/// <summary>
	/// Also attached to events as an Action (LocalPlayer on logout). Disposing an object that is no
	/// longer the registered one leaves the current Instance alone.
	/// </summary>
	public void Dispose()
	{
		if (instance == passiveInstance)
			instance = null;
	}
}

/// <summary>
/// A plain-class singleton: the one instance is created by its default constructor on the first
/// read of Instance and lives as long as the program.
/// </summary>
public class SingletonWithoutMono<T> where T : class, new()
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = new T();
			return instance;
		}
	}
}

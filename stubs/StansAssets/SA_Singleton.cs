// Stand-in for Stan's Assets' SA_Singleton<T>: one shared instance of a plug-in manager, made on first use
// (Instance and instance are the same), forgotten on Host.Reset.
public abstract class SA_Singleton<T> where T : class, new()
{
	private static T _instance;

	static SA_Singleton()
	{
		StubLater.OnReset(() => _instance = null);
	}

	public static T Instance
	{
		get
		{
			if (_instance == null)
				_instance = new T();
			return _instance;
		}
	}

	public static T instance
	{
		get { return Instance; }
	}
}

using UnityEngine;

/// <summary>
/// One component of T for the whole game: the one already in the scene, or one made on its own
/// object, kept across scene loads.
/// </summary>
public class SingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<T>();
				if (!_instance)
				{
					GameObject container = new GameObject(typeof(T).Name);
					_instance = container.AddComponent<T>();
					DontDestroyOnLoad(container);
				}
			}
			return _instance;
		}
	}

	public virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}

using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<T>();
				if (mInstance == null)
				{
					mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return mInstance;
		}
	}

	public static void EnsureExists()
	{
		T instance = Instance;
	}

	public static bool HasPrivateInstance()
	{
		if (mInstance == null)
		{
			mInstance = FindObjectOfType<T>();
		}
		return mInstance != null;
	}

	public static void SetInstance(T instance)
	{
		mInstance = instance;
	}

	public static void Unload()
	{
		if (mInstance != null)
		{
			DestroyImmediate(mInstance.gameObject);
		}
		mInstance = null;
	}

	public virtual void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this as T;
		}
		else if (mInstance != this)
		{
			Destroy(this);
		}
	}

	public virtual void OnApplicationQuit()
	{
	}

	private void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
}

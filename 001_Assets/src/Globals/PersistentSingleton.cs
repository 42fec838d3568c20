using UnityEngine;

public class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour
{
	public override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}
}

using UnityEngine;

public static class Utils
{
	public static T GetComponentSafe<T>(GameObject go) where T : Component
	{
		return go.GetComponentSafe<T>();
	}

	public static GameObject GetGameObjectSafe(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			Debug.LogError("{0} was not found in the scene", name);
		return go;
	}
}

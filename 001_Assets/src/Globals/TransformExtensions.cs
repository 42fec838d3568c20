using UnityEngine;

public static class TransformExtensions
{
	static readonly Vector3 FAR = new Vector3(100000f, 100000f, 100000f);

	public static Vector3 FarVector3()
	{
		return FAR;
	}

	public static void SetLocalPositionX(this Transform t, float x) { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }
	public static void SetLocalPositionY(this Transform t, float y) { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }
	public static void SetLocalPositionZ(this Transform t, float z) { Vector3 p = t.localPosition; p.z = z; t.localPosition = p; }
	public static void SetPositionX(this Transform t, float x) { Vector3 p = t.position; p.x = x; t.position = p; }
	public static void SetPositionY(this Transform t, float y) { Vector3 p = t.position; p.y = y; t.position = p; }
	public static void SetPositionZ(this Transform t, float z) { Vector3 p = t.position; p.z = z; t.position = p; }

	// A copy of the prefab under this transform, keeping the prefab's local position, rotation and scale.
	public static GameObject InstantiateAsChild(this Transform parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject InstantiateAtLocation(this Transform t, GameObject prefab)
	{
		return (GameObject)Object.Instantiate(prefab, t.position, prefab.transform.rotation);
	}

	public static void MoveCameraToTransform(this Transform t, float tweenDuration = -1f)
	{
		Singleton<DragMap>.Instance.MoveCameraToTransformInBounds(t, tweenDuration);
	}

	public static bool IsTransformWithinCameraViewport(this Transform t, Camera cam)
	{
		Vector3 p = cam.WorldToViewportPoint(t.position);
		return p.z > 0f && p.x >= 0f && p.x <= 1f && p.y >= 0f && p.y <= 1f;
	}

	public static Transform LocateTransform(string name)
	{
		GameObject go = GameObject.Find(name);
		return go == null ? null : go.transform;
	}

	public static void SetLayerRecursively(this GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
			go.transform.GetChild(i).gameObject.SetLayerRecursively(layer);
	}

	public static void DestroySelf(this GameObject go)
	{
		if (go != null)
			Object.Destroy(go);
	}

	public static T GetComponentSafe<T>(this GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		if (c == null)
			Debug.LogError("{0} has no {1}", go.name, typeof(T).Name);
		return c;
	}
}

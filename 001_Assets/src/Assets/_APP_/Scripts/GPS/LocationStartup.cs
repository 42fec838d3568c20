/*
 * Prepares the map view by spawning the map prefab when no ClandestineMap exists, aiming the main
 * camera, ensuring the map and location service exist, and passing the service's first location
 * read and its errors on to OnSuccess and OnError.
 */
using UnityEngine;

public class LocationStartup : PersistentSingleton<LocationStartup> {

	public System.Action OnSuccess;
	public System.Action OnError;

	public GameObject SlippyMapsPrefab;

	public void Initialize() {
		if (FindObjectOfType<ClandestineMap>() == null) {
			Instantiate(SlippyMapsPrefab);
		}
		
		if (Camera.main == null) {
			Debug.LogError("Camera.main is null and should not be.");
		}

		Camera.main.transform.position = Vector3.zero;
		Camera.main.transform.rotation = Quaternion.identity;
		// With identity rotation, local up is world up, so the camera sits at (0, 90, 0) before
		// pitching 75 degrees about x.
		Camera.main.transform.Translate(Vector3.up * 90f);
		Camera.main.transform.Rotate(Vector3.right, 75f);

		Singleton<ClandestineMap>.EnsureExists();

		Singleton<LocationService>.EnsureExists();
		Singleton<LocationService>.Instance.OnFirstLocationRead = HandleSuccess;
		Singleton<LocationService>.Instance.OnError = HandleError;
	}

	void HandleSuccess() {
		if (OnSuccess != null) {
			OnSuccess();
		}
	}

	void HandleError() {
		if (OnError != null) {
			OnError();
		}
	}
}

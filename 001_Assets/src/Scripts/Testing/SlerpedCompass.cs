using UnityEngine;
using PathologicalGames;

public class SlerpedCompass : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if (!LocationService.Instance.isInitialized)
			return;

		// The orientation is taken as-is from LocationService each frame, with no local smoothing.
		transform.rotation = LocationService.Instance.cameraCompassOrientation;
	}
}

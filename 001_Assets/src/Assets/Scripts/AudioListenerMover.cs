using UnityEngine;

// The place where sounds are heard: it follows the main camera, so sounds played at it are heard at full volume.
public class AudioListenerMover : Singleton<AudioListenerMover>
{
	private void LateUpdate()
	{
		Camera cam = Camera.main;
		if (cam != null)
		{
			transform.position = cam.transform.position;
		}
	}
}

using UnityEngine;

// Plays a full-screen movie, then calls back. This device has no movie player: the movie is logged and ends on the next frame.
public class VideoPlayer : MonoBehaviour
{
	private System.Action mOnDone;

	public static void Play(string file, System.Action onDone, string folder)
	{
		UnityEngine.Debug.Log("VideoPlayer: playing " + folder + "/" + file);
		new GameObject("VideoPlayer").AddComponent<VideoPlayer>().mOnDone = onDone;
	}

	private void Update()
	{
		Destroy(gameObject);
		if (mOnDone != null)
		{
			mOnDone();
		}
	}
}

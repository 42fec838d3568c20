// Stand-in for UnityEngine audio: clips, sources and listeners record what was asked (nothing is heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }

		// As Unity: a "One shot audio" object plays the clip where asked and is destroyed once the clip is over.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource s = go.AddComponent<AudioSource>();
			s.clip = clip;
			s.Play();
			Destroy(go, clip == null ? 0f : clip.length);
		}
	}
}

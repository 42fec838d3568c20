// Stand-in for UnityEngine.ParticleSystem: a record of Play/Stop (nothing is emitted).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		// As Unity, Play and Stop also act on the particle systems below this one.
		public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
		public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false; }
	}
}

using DarkTonic.MasterAudio;

// Plays a sound effect (a MasterAudio sound group) at the audio listener.
public static class SoundEffect
{
	public static void Play(string soundName)
	{
		MasterAudio.PlaySound3DAndForget(soundName, Singleton<AudioListenerMover>.Instance.transform);
	}
}

using UnityEngine;
using DarkTonic.MasterAudio;

public class LoopingSound : MonoBehaviour
{
	public string soundName;

	PlaySoundResult mSound;

	void OnEnable()
	{
		mSound = MasterAudio.PlaySound3DAtTransform(soundName, transform);
	}

	void OnDisable()
	{
		if (mSound != null && mSound.ActingVariation != null)
		{
			mSound.ActingVariation.Stop();
		}
	}
}

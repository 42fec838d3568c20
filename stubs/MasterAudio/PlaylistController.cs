// Stand-in for DarkTonic MasterAudio's PlaylistController: keeps the current playlist, song and volume (fades run on the player loop).
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class PlaylistController : MonoBehaviour
	{
		public string currentPlaylist, currentSong;
		public float PlaylistVolume = 1f;
		float mTarget = 1f, mSpeed;

		public static List<PlaylistController> Instances { get { return new List<PlaylistController>(FindObjectsOfType<PlaylistController>()); } }

		public void StartPlaylist(string name) { ChangePlaylist(name); }

		public void ChangePlaylist(string name, bool playFirstClip = true)
		{
			MasterAudio.GrabPlaylist(name);
			currentPlaylist = name;
			currentSong = null;
			MasterAudio.played.Add("playlist:" + name);
		}

		public void TriggerPlaylistClip(string clipName)
		{
			currentSong = clipName;
			MasterAudio.played.Add("song:" + clipName);
		}

		public void FadeToVolume(float volume, float seconds)
		{
			if (seconds <= 0f) PlaylistVolume = volume;
			mTarget = volume;
			mSpeed = seconds > 0f ? Mathf.Abs(volume - PlaylistVolume) / seconds : 0f;
		}

		void Update()
		{
			float step = mSpeed * Time.unscaledDeltaTime;
			PlaylistVolume = Mathf.Abs(mTarget - PlaylistVolume) <= step ? mTarget : PlaylistVolume + Mathf.Sign(mTarget - PlaylistVolume) * step;
		}
	}
}

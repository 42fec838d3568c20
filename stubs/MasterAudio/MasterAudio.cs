// Stand-in for DarkTonic MasterAudio's static API (sound groups, buses, playlists): there is no audio device, it records what the game asks to play.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		// Every sound group asked to play, then "playlist:NAME" and "song:NAME" from the playlist controllers, in order.
		public static readonly List<string> played = new List<string>();
		public static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();
		public static float PlaylistMasterVolume = 1f;
		// Playlists exist once named: GrabPlaylist makes an empty one (no songs ship with this build).
		static readonly Dictionary<string, Playlist> sPlaylists = new Dictionary<string, Playlist>();

		static MasterAudio()
		{
			PlayerLoop.OnReset += () => { played.Clear(); busVolumes.Clear(); sPlaylists.Clear(); PlaylistMasterVolume = 1f; };
		}

		public class Playlist
		{
			public List<MusicSetting> MusicSettings = new List<MusicSetting>();
		}

		public static Playlist GrabPlaylist(string name, bool logErrorIfNotFound = true)
		{
			Playlist p;
			if (!sPlaylists.TryGetValue(name, out p)) sPlaylists[name] = p = new Playlist();
			return p;
		}

		// No clips ship with this build, so no sound group can be found: voice lines fall back on their timed text.
		public static bool SoundGroupExists(string name) { return false; }

		public static void PlaySound3DAndForget(string name, Transform source) { played.Add(name); }

		public static void PlaySound3DAtVector3(string name, Vector3 position) { played.Add(name); }

		public static PlaySoundResult PlaySound3DAtTransform(string name, Transform source) { played.Add(name); return null; }

		public static void SetBusVolumeByName(string bus, float volume) { busVolumes[bus] = volume; }
	}

	public class MusicSetting
	{
		public string songName;
	}

	public class PlaySoundResult
	{
		public SoundGroupVariation ActingVariation;
	}

	public class SoundGroupVariation : MonoBehaviour
	{
		public AudioSource VarAudio;
		public void Stop() { }
	}
}

/*
 * Holds game-wide static settings: version strings, a release flag, in-game URLs, music volume
 * levels with a duck transition time, and display toggles. None of the fields is const or
 * readonly, so any code can change them at runtime.
 */
using UnityEngine;

public static class Constants 
{
	public static int IOS_MAJOR_VERSION = 0;
	public static string VERSION_NUMBER = "1.1.2";

	public static string IOS_FULL_VERSION = "?.?";
	public static string ANDROID_VERSION = "?.?";

	public static bool RELEASE_BUILD = true;

	// these are URL's used in-game
	public static string CONNECTION_TEST_URL = "http://geofabrik.de";
	public static string APP_RATE_URL_IOS = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID";
	public static string APP_RATE_URL_GOOGLEPLAY = "market://details?id=com.telnebex.clandestine";

	public static float MUSIC_DUCKED_VOLUME = 0.25f;
	public static float MUSIC_NORMAL_VOLUME = 0.8f;

	public static float MUSIC_DUCK_TRANSITION_TIME = 1.25f;

	public static bool SHOW_NAVITA_RANGE_INDICATORS = false;
	public static bool ALWAYS_SHOW_AFTER_MATCH_NARRATIVE = false;
}

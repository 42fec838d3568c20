/*
 * Switches screen autorotation between all four orientations and landscape-left only, keeping the
 * state in a static flag. When the app resumes while the flag is false, Lock is applied again, so
 * an unlocked screen is locked after each resume.
 */
using UnityEngine;

public class ScreenOrientationManager:Singleton<ScreenOrientationManager>
{
	public static bool IsLockedToLandscapeLeft = false;
	
	public void OnApplicationPause(bool pause)
	{
		if(!pause && !IsLockedToLandscapeLeft)
		{
			Lock();
		}
	}
	
	public static void Unlock()
	{
		Singleton<ScreenOrientationManager>.EnsureExists();
		Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
		IsLockedToLandscapeLeft = false;
	}
	
	public static void Lock()
	{
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		IsLockedToLandscapeLeft = true;
	}
}

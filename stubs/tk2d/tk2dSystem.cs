// Stand-in for 2D Toolkit's tk2dSystem (the platform name) and the reset of every tk2d stand-in's static state.
using UnityEngine;

public class tk2dSystem
{
	public static string CurrentPlatform = "";

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Install()
	{
		PlayerLoop.OnReset += () =>
		{
			CurrentPlatform = "";
			tk2dCamera.sCameras.Clear();
			tk2dUIManager.sInstance = null;
			tk2dSpriteCollectionData.sDefault = null;
		};
	}
}

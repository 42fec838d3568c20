/*
 * State ids as int constants, used as keys in GameStateMachine.Init; None (0) means no state and,
 * returned from Update, means stay in the current state.
 */
using UnityEngine;

public class GameStateType
{
	public const int None = 0;
	public const int SplashScreen = 1;
	public const int AppStartup = 2;
	public const int LocationStartup = 3;
	public const int TitleScreen = 4;
	public const int SaveSlotSelect = 5;
	public const int AreaSelect = 6;
	public const int MapDownload = 7;
	public const int Operations = 8;
	public const int Tactical = 9;
	public const int Dead = 10;
	public const int Test = 11;
	public const int ARNarrative = 12;
	public const int DeviceBeingHacked = 13;
	public const int NoGyroWarning = 14;
	public const int ARTestingState = 15;
}

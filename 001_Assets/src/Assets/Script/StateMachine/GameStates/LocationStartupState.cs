/*
 * Initializes masks and layers, spawns the LocationStartup prefab and hooks its success and error
 * callbacks before calling Initialize. Update turns those flags into AppStartup or Dead, checking
 * success first.
 */
using UnityEngine;

public class LocationStartupState : IState 
{
	bool isSuccess;
	bool isError;

	public void Enter( StateMachine runner )
	{
		MatchMasks.Initialize();
		MatchLayers.Initialize();
		
		GameObject.Instantiate( Resources.Load( "LocationStartup" ) as GameObject );
		Singleton<LocationStartup>.EnsureExists();
		Singleton<LocationStartup>.Instance.OnSuccess = handleSuccess;
		Singleton<LocationStartup>.Instance.OnError = handleError;
		Singleton<LocationStartup>.Instance.Initialize();
	}
	
	void handleSuccess() 
	{
		isSuccess = true;
	}

	void handleError()
	{
		isError = true;
        // The splash is hidden only on error, before the Dead state.
        GameStateMachine.HideSplash();
	}

	public void Exit()
	{
	}

	public int Update( float delta )
	{
		if ( isSuccess )
			return GameStateType.AppStartup;
		if ( isError )
			return GameStateType.Dead;
		return GameStateType.None;
	}

}

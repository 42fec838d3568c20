/*
 * Holds the splash for SPLASH_DURATION (3 s) through a delayed callback on the runner, after which
 * Update requests LocationStartup.
 */
using UnityEngine;

public class SplashScreenState : IState
{
	const float SPLASH_DURATION = 3.0f;

	private bool isInitialized = false;

	public SplashScreenState() {
	}

	public void Enter( StateMachine runner ) {
		runner.CallActionDelayed(SplashFinished, SPLASH_DURATION);
	}
	
	void SplashFinished() {
		isInitialized = true;
	}

	public void Exit() {
	}

	public int Update( float delta ) {
		if( isInitialized ) {
			return GameStateType.LocationStartup;
		}		

		return GameStateType.None;
	}
}

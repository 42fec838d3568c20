/*
 * For a quarter second after Enter, sums the absolute x and y accelerometer readings each frame.
 * If the sum stays zero on a mobile device outside the editor, it shows a one-button dialog. The
 * state moves on to LocationStartup only after the test passes or the dialog is dismissed, one
 * frame after mFinished is set.
 */
using UnityEngine;

public class NoGyroWarningState : IState 
{
	const float GYRO_TEST_TOTAL_DURATION = .25f;
	bool isGyroTesting;
	bool deviceHasGyroscope;
	float gyroTestEndTime;
	float totalAcceleration;

	bool mFinished;

	public void Enter( StateMachine runner )
	{
		isGyroTesting = true;
		gyroTestEndTime = Time.time + GYRO_TEST_TOTAL_DURATION;
	}

	void promptNoGyro()
	{
		GameStateMachine.HideSplash();
		ModalDialogManager.ShowOneButtonDialog( Localization.Get( "DialogDeviceNoGyroText" ), Localization.Get( "DialogDeviceNoGyroButtonText" ),
		   OkayClicked, "One Button Dialog" );	
	}
	
	void OkayClicked() 
	{
		mFinished = true;
	}

	public void Exit()
	{
	}

	public int Update( float delta )
	{
		if ( isGyroTesting )
		{
			if ( Time.time > gyroTestEndTime )
			{
				// Any nonzero reading counts as a gyroscope. The check runs before this frame's
				// sample is added.
				deviceHasGyroscope = ( totalAcceleration > 0 );
				isGyroTesting = false;
				if ( deviceHasGyroscope || Application.isEditor || !Application.isMobilePlatform )
				{
					mFinished = true;
				}
				else
				{
					promptNoGyro();
				}
			}
			totalAcceleration += Mathf.Abs( Input.acceleration.x ) + Mathf.Abs( Input.acceleration.y );
		}
		else if ( mFinished )
		{
			return GameStateType.LocationStartup;
		}
		return GameStateType.None;
	}
}

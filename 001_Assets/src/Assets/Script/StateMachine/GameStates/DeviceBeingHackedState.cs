/*
 * On entry, either plays the intro video once, setting and saving its flag first so it is not
 * replayed, or finishes immediately. Update returns MapDownload once the video callback or the
 * skip sets mFinished.
 */
using UnityEngine;

public class DeviceBeingHackedState : IState 
{
	bool mFinished;

	public void Enter( StateMachine runner )
	{
		OkayClicked();
	}
	
	private void OkayClicked() 
	{
		if ( !Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.INTRO_CLANDESTINE_VIDEO ) )
		{
			startTheVideo();
		}
		else
		{
			handleVideoDone();
		}
	}

	void startTheVideo()
	{
		Singleton<PlayerDataManager>.Instance.SetFlag( FlagType.INTRO_CLANDESTINE_VIDEO );
		Singleton<PlayerDataManager>.Instance.SaveData();
		VideoPlayer.Play( "clandestine1.mp4", handleVideoDone, "Movies" );
	}

	void handleVideoDone()
	{
		mFinished = true;
	}

	public void Exit()
	{
	}

	public int Update( float delta )
	{
		if ( mFinished )
			return GameStateType.MapDownload;
		return GameStateType.None;
	}
}

/*
 * Open-map mode: on entry it tears down any tactical session, re-anchors location to the saved
 * game origin, starts operations, shows its HUD and map view, and plays the end-of-game call once.
 * On exit it hides the HUD and the operations object. Update never requests a switch, so leaving
 * takes an outside Goto.
 */
using UnityEngine;

public class OperationsState : IState
{
	public GameObject MetaioManagerPrefab;
	public GameObject MetaioOrientationTrackerPrefab;
	public GameObject OrientationHelpersPrefab;

	public OperationsState() {}

	public void Enter( StateMachine runner ) {
		Singleton<PropboxManager>.Instance.ClearPropbox();

		TacticalStateMachine.Unload();

		Singleton<LocationService>.Instance.SetGameOrigin(Singleton<PlayerDataManager>.Instance.gameOriginLLA);

		Singleton<Operations>.Instance.Initialize();

		Singleton<GameManager>.Instance.ShowOperationsHud();
		
		Singleton<ClandestineMap>.Instance.GotoOperations();

		GameStateMachine.Instance.mainCamera.enabled = true;

		Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive(true);
		Singleton<LocationService>.Instance.playerMarker.localScale = Vector3.one * ClandestineMap.PlayerMarkerScaleInOperationState;

		// Device sleep is allowed only once the first match is complete.
		DataMatch firstMatch = Singleton<PlayerDataManager>.Instance.GetMatchData(1);
		if(firstMatch.isComplete) {
			Singleton<GameManager>.Instance.AllowDeviceSleep(true);
		}

		if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.END_OF_GAME_COMPLETE_AND_APP_QUIT) && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.END_OF_GAME_PHONE_CALL_COMPLETE))
		{
			NarrativeManager.ShowBlock( "END_OF_GAME", NarrativeDismissType.Timed, null );
			// Setting and saving the flag keeps the end-of-game block from showing on later
			// entries.
			Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.END_OF_GAME_PHONE_CALL_COMPLETE);
			Singleton<PlayerDataManager>.Instance.SaveData();
		}
	}

	public void Exit() {
		Singleton<LocationService>.Instance.playerMarker.localScale = Vector3.one * 4;
		Singleton<GameManager>.Instance.HideOperationsHud();
		Singleton<Operations>.Instance.gameObject.SetActive(false);	// Turn off the AR prompt
	}

	public int Update( float delta ) {
		return GameStateType.None;
	}
}

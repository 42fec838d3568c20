/*
 * Tactical state for the camera live-feed view: Enter switches the match to AR and raises the
 * player marker, Exit logs the time spent, switches back to the map view and restores the marker.
 * Update never requests a switch, so leaving takes an outside Goto.
 */
using UnityEngine;

public class ARState : IState
{
	private float timerEnter;
	private StateMachine runner;
	
	public ARState() {}
	
	public void Enter(StateMachine runner) {
		timerEnter = Time.realtimeSinceStartup;
		Session.Log("Entered AR");

		// Kept so Exit can schedule the delayed calibration re-enable on the same runner.
		this.runner = runner;

		MetaioManager.ClearCalibration();

		SwitchViewMode(ViewModeType.AR);

		Singleton<LocationService>.Instance.playerMarkerYOffset = ClandestineMap.PlayerMarkerYOffsetARState;
		Singleton<LocationService>.Instance.SetPlayerMarkerYOffset();
		Singleton<LocationService>.Instance.playerMarker.localScale = Vector3.one * ClandestineMap.PlayerMarkerScaleInARState;
	}
	
	public void Exit() {
		Session.Log(string.Format("Exited AR, was in AR for {0} seconds", Time.realtimeSinceStartup-timerEnter));
		
		// Turn off the aligner
		MetaioManager.ClearCalibration();
		// Calibration stays cleared for one second after leaving AR before being allowed again.
		runner.CallActionDelayed(MetaioManager.AllowCalibration, 1.0f);

		SwitchViewMode(ViewModeType.Map);

		Singleton<LocationService>.Instance.playerMarkerYOffset = ClandestineMap.PlayerMarkerYOffsetRegular;
		Singleton<LocationService>.Instance.SetPlayerMarkerYOffset();
		Singleton<LocationService>.Instance.playerMarker.localScale = Vector3.one * ClandestineMap.PlayerMarkerScaleInTacticalState;
	}
	
	public int Update(float delta) {
		return TacticalStateType.None;
	}
	
	/// <summary>
	/// Switches between the Tactical Map view and the AR live-feed view.
	///
	/// Enables/Disables various game objects and functionality depending on the current 
	/// selected view
	/// </summary>
	/// <param name="newMode">The view mode to switch to; <see cref="ViewModeType.AR"/> starts the live feed.</param>
	public static void SwitchViewMode(ViewModeType newMode) {

		bool useAR = newMode == ViewModeType.AR ? true : false;

		Singleton<LocationService>.EnsureExists();
		
		if(useAR) {
			MetaioManager.StartMetaio();
		} else {
			MetaioManager.StopMetaio();
		}
		
		Singleton<Match>.Instance.mapRaycastCam.gameObject.SetActive(!useAR);
		if(Singleton<MetaioManager>.HasPrivateInstance()) {
			// Only one camera keeps the MainCamera tag, so Camera.main resolves to the Metaio
			// camera in AR and to the map raycast camera otherwise; the Metaio tag changes only
			// when that singleton exists.
			Singleton<MetaioManager>.Instance.metaioCamera.GetComponent<Camera>().tag = useAR ? "MainCamera" : "NULL";
		}
		Singleton<Match>.Instance.mapRaycastCam.tag = !useAR ? "MainCamera" : "NULL";

		Singleton<Match>.Instance.ViewMode = newMode;
		EventManager.TriggerMatchSwitchViewMode(Singleton<Match>.Instance.ViewMode);
	}
}

using UnityEngine;

/// <summary>
/// Moves straight to SaveSlotSelect on the first Update after Enter.
/// </summary>
public class TestState : IState
{
	bool isInitialized = false;

	public TestState() {
	}

	public void Enter( StateMachine runner ) {
		isInitialized = true;
	}

	public void Exit() {
	}

	public int Update( float delta ) {
		if( isInitialized ) {
			return GameStateType.SaveSlotSelect;	// This is just the next state to go to after this one for testing
		}

		return GameStateType.None;
	}

	void RunTestCode() {
	}

	/// <summary>
	/// Reads mission and match data, then alters player data by unlocking matches and marking them
	/// completed.
	/// </summary>
	void TestMissionsAndMatches() {
		foreach(DefMission mission in Singleton<DefDataManager>.Instance.GetMissionDefs()) {
			DataMission missionData = Singleton<PlayerDataManager>.Instance.GetMissionData(mission.defId);
			foreach(DataMatch match in missionData.GetMatches()) {
			}
		}

		DefMatch matchDef = Singleton<DefDataManager>.Instance.GetMatchDef(1);
		// Follows the match chain until GetNextMatchDef returns null.
		do {
			matchDef = matchDef.GetNextMatchDef();
		} while(matchDef != null);


		/////////// Unlock all missions and matches
		DataMatch match1 = Singleton<PlayerDataManager>.Instance.GetMatchData(1);
		// UnlockNextMatch returns the next match's data, so reassigning match1 walks forward.
		match1 = match1.UnlockNextMatch();
		match1 = match1.UnlockNextMatch();
		
		
		foreach(DefMission mission in Singleton<DefDataManager>.Instance.GetMissionDefs()) {
			DataMission missionData = Singleton<PlayerDataManager>.Instance.GetMissionData(mission.defId);
			foreach(DataMatch match in missionData.GetMatches()) {
			}
		}
		
		
		/////////// Complete all missions and matches
		match1 = Singleton<PlayerDataManager>.Instance.GetMatchData(1);
		match1.SetCompleted(0, 0);		// Complete match 1 'NORMAL' victory
		DataMission mission1Data = match1.GetMissionData();
		match1.SetCompleted(0, 0);
		match1 = match1.UnlockNextMatch();				// Move to match 2, updates missionData
		match1.SetCompleted(0, 0);		// Complete match 2
		match1 = match1.UnlockNextMatch();				// Move to match 3, updates missionData
		match1.SetCompleted(0, 0);		// Complete match 3
		match1 = match1.UnlockNextMatch();				// Move to next mission
	}
}

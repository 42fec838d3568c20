/*
 * Game-level wrapper for a match: Enter loads the match from GameStateMachine's matchDef,
 * missionOrigin and selectedFile, starts the tactical machine at its load state and shows the
 * start narrative; Exit destroys the pool manager object.
 */
using UnityEngine;

public class TacticalState : IState
{
	public TacticalState() {
	}

	public void Enter( StateMachine runner ) {
		Singleton<Match>.Instance.LoadMatch(GameStateMachine.Instance.matchDef, GameStateMachine.Instance.missionOrigin, GameStateMachine.Instance.selectedFile);
		TacticalStateMachine.Ensure();
		TacticalStateMachine.Instance.Goto(TacticalStateType.TacticalLoadState);

		NarrativeManager.ShowBlock(Singleton<Match>.Instance.currentMatchDef.matchData.missionDefId, Singleton<Match>.Instance.currentMatchDef.missionSubNumber, NarrativeTriggerType.OnStart, NarrativeDismissType.Timed, null, false);
	}

	public void Exit() {
		Object.Destroy(Singleton<PoolManager>.Instance.gameObject);
	}

	public int Update( float delta )
	{
		return GameStateType.None;
	}
}

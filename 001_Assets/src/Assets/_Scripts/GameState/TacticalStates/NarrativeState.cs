/*
 * Empty tactical state: entering and exiting do nothing, and it never requests a switch.
 */
using UnityEngine;

public class NarrativeState : IState
{
	public NarrativeState() {
	}

	public void Enter( StateMachine runner ) {
	}

	public void Exit() {
	}

	public int Update( float delta ) {
		return TacticalStateType.None;
	}
}

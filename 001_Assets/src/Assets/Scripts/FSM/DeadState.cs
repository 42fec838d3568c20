/*
 * Implements IState with empty Enter and Exit, and Update always returns GameStateType.None.
 */
using UnityEngine;

public class DeadState : IState {
	public DeadState(){}

	public void Enter(StateMachine runner){

	}

	public void Exit(){

	}
	
	public int Update(float delta){
		return GameStateType.None;
	}
}

using UnityEngine;

public class TacticalLoadState : IState
{
	private bool isDone;

    public void Enter(StateMachine runner)
	{
        isDone = true;
	}

 	public void Exit() {}
 
    public int Update(float delta)
	{
	    if (isDone)
	    {
	        return TacticalStateType.WaitForInputState;
        }
		
		return TacticalStateType.None;
	}
}

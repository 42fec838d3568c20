/*
 * Idle tactical state that waits for a click and decides what to select. On mouse up it tries an
 * array, a grid slot, a visible portal, then a pulsar, raycasting each only while its Match
 * selection is empty. An array or grid also selects its owning pulsar and moves to
 * SelectedPulsarState, while a portal only toggles its focus. The Z key moves to
 * PlacingPulsarState.
 */
using UnityEngine;

public class WaitForInputState : IState
{
    /// <summary>
    /// Stays None until a selection or the Z key sets it; every later Update then returns it.
    /// </summary>
    private int gotoNextState;

	public void Enter(StateMachine runner)
	{
        gotoNextState = TacticalStateType.None;
        EventManager.TriggerShowEdcArrayDetails(false, 0, false, null);
		Singleton<InputManager>.Instance.OnMouseUp = HandleMouseUp;
	}

 	public void Exit()
    {
        Singleton<InputManager>.Instance.OnMouseUp = null;
    }

	private void HandleMouseUp()
	{
        if (Singleton<Match>.Instance.SelectedEdcArray == null)
		{
			Singleton<Match>.Instance.SelectedEdcArray = Singleton<Match>.Instance.RaycastEdcArray();
			if (Singleton<Match>.Instance.SelectedEdcArray)
			{
				Singleton<Match>.Instance.SelectedPulsar = Singleton<Match>.Instance.SelectedEdcArray.pulsarOwner;
                gotoNextState = TacticalStateType.SelectedPulsarState;
				return;
			}
		}
		if (Singleton<Match>.Instance.SelectedGrid == null)
		{
			Singleton<Match>.Instance.SelectedGrid = Singleton<Match>.Instance.RaycastGrid();
			if (Singleton<Match>.Instance.SelectedGrid)
			{
				Singleton<Match>.Instance.SelectedPulsar = Singleton<Match>.Instance.SelectedGrid.pulsarOwner;
                gotoNextState = TacticalStateType.SelectedPulsarState;
				return;
			}
		}
        var portal = Singleton<Match>.Instance.RaycastNavitaPortal();
        if (portal != null && portal.IsVisible())
        {
            portal.ToggleFocused();
            return;
        }
		if (Singleton<Match>.Instance.SelectedPulsar == null)
        {
            Singleton<Match>.Instance.SelectedPulsar = Singleton<Match>.Instance.RaycastPulsar();
            if (Singleton<Match>.Instance.SelectedPulsar)
            {
                gotoNextState = TacticalStateType.SelectedPulsarState;
                return;
            }
        }
	}
 
    public int Update(float delta)
	{   
		if (Input.GetKeyDown(KeyCode.Z))
        {
            gotoNextState = TacticalStateType.PlacingPulsarState;
        }
        
        return gotoNextState;
	}
}

/*
 * Second StateMachine for in-match play, created on demand as its own GameObject with six tactical
 * states and relaying changes to the static OnTacticalStateChanged. Unload switches it to
 * TacticalLoadState and destroys it.
 */
using UnityEngine;

public class TacticalStateType
{
	public const int None = 0 ;
	public const int TacticalLoadState = 1 ;
	public const int WaitForInputState = 2 ;
	public const int PlacingPulsarState = 3 ;
	public const int SelectedPulsarState = 4 ;
	public const int ARState = 5 ;
	public const int NarrativeState = 6 ;
}

public class TacticalStateMachine : StateMachine
{
	public static StateChangeDelegate OnTacticalStateChanged;
	
	protected static TacticalStateMachine mInstance;

	public static TacticalStateMachine Instance {
		get {
			Ensure();
			return mInstance;
		}
	}

	public static void Ensure() {
		if (mInstance == null)
		{
			mInstance = Create();
		}
	}

	static TacticalStateMachine Create() {
		GameObject obj = new GameObject("TacticalStateMachine");
		// AddComponent runs Awake at once, so the state dictionaries exist before the AddState
		// calls below.
		TacticalStateMachine machine = obj.AddComponent<TacticalStateMachine>();
		mInstance = machine;
		mInstance.OnStateChange+=mInstance.StateChanged;
		machine.AddState(TacticalStateType.TacticalLoadState, new TacticalLoadState());
		machine.AddState(TacticalStateType.WaitForInputState, new WaitForInputState());
		machine.AddState(TacticalStateType.PlacingPulsarState, new PlacingPulsarState());
		machine.AddState(TacticalStateType.SelectedPulsarState, new SelectedPulsarState());
		machine.AddState(TacticalStateType.ARState, new ARState());
		machine.AddState(TacticalStateType.NarrativeState, new NarrativeState());
		return machine;
	}

	public static void Unload(bool isImmediate = true) {
		if(mInstance != null) {
			// With no transition set the switch is immediate, so the current tactical state's Exit
			// runs before destruction.
			mInstance.Goto(TacticalStateType.TacticalLoadState);
			if(isImmediate) {
				// DestroyImmediate makes mInstance compare equal to null at once, so a following
				// Ensure builds a fresh machine; with Destroy the old object still counts as alive
				// until the frame ends.
				UnityEngine.Object.DestroyImmediate(mInstance.gameObject);
			} else {
				UnityEngine.Object.Destroy(mInstance.gameObject);
			}
		}
	} 
	
	void StateChanged(int stateIndex, string stateName)
	{
		if(OnTacticalStateChanged != null)
		{
			OnTacticalStateChanged(stateIndex, stateName);
		}
	}
}

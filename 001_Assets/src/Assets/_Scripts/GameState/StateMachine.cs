/*
 * Generic int-keyed state machine: states are registered with AddState, polled each frame in
 * Update, and switched by switchState, which can wrap Exit and Enter in an ITransition. While a
 * switch runs, canChangeState blocks polling; it reopens after Enter when there is no transition,
 * or when the transition's fade-in completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateMachine : MonoBehaviour {
	/// <summary>
	/// One-shot callbacks cleared after firing; they run only when a transition is set, OnNextExit
	/// after the new state's Enter.
	/// </summary>
	public System.Action OnNextEnter;
	public System.Action OnNextExit;

	public delegate void StateChangeDelegate( int stateIndex, string stateName );

	public event StateChangeDelegate OnStateChange; 

	private Dictionary<int, IState> states;
	private Dictionary<int, string> stateNames;

	private ITransition stateTransition;
	
	protected IState state;

	public IState currentState {
		get { return state; }
	}

	private int StateType;
	public int currentStateType {
		get { return StateType; }
	}

	private int NextState;

	private bool canChangeState = true;

	void Awake() {
		DontDestroyOnLoad(this.gameObject);
		
		states = new Dictionary<int, IState>();
		stateNames = new Dictionary<int, string>();
		
		AddState(GameStateType.None, null);
	}

	public void Goto(int startState) {
		switchState(startState);
	}

	public void SetTransition(ITransition trans) {
		trans.Initialize(this, handleTransitionEnterComplete, handleTransitionExitComplete);
		stateTransition = trans;
	}


	/// <summary>
	/// Duplicate indices are ignored, so the first registration for an index wins.
	/// </summary>
	public void AddState(int index, IState state) {
		if( !states.ContainsKey(index) ) { // Add a unique state
			states.Add(index, state);
			if(state != null) {
				stateNames.Add(index, state.GetType().Name);
			} else {
				stateNames.Add(index, "None");
			}
		}
	}
	
	public virtual void Update() {
		if(!canChangeState) { return; }
		if(StateType != GameStateType.None){
			// A state returns None to stay; any other id starts a switch.
			int newState = state.Update( Time.deltaTime );
			if( newState != GameStateType.None ) {
				switchState( newState );
			}
		}
	}
	
	///
	/// Switches the state.
	///
	/// 1> Calls Exit() function of current state and changes state using a fade
	///    in/out transition.
	/// 
	/// 2> Once we have faded out (displaying a black screen), change states and 
	///    call Enter in newly activated state. Then we fade back in.
	protected virtual void switchState( int newState ) {
		if(StateType != newState) {
			canChangeState = false;
			NextState = newState;
			
			if(OnStateChange != null) {
				// newState must be registered, since the name lookup throws on an unknown key;
				// listeners hear of the switch before the old state exits.
				OnStateChange(newState, stateNames[newState]);
			}

			handleStateTransition();
		}
	}
	
	private void handleStateTransition() {
		// The first switch out of None skips the fade-out.
		if(stateTransition != null && StateType != GameStateType.None) {
			stateTransition.Exit();
		} else {
			handleStateChange();
		}
	}

	private void handleStateChange() {
		if(StateType != GameStateType.None) {
			state.Exit();
		}
		StateType = NextState;
		state = states[StateType];
		if(state == null) {
			// Debug.Break pauses the editor when the target index holds no state.
			Debug.Break();
		}
		state.Enter(this);

		if(stateTransition != null) {
			stateTransition.Enter();
		} else {
			canChangeState = true;
		}
	}
	
	private void handleTransitionEnterComplete() {
		canChangeState = true;

		if(OnNextEnter != null) {
			OnNextEnter();
			OnNextEnter = null;
		}
	}
	
	private void handleTransitionExitComplete() {
		handleStateChange();

		if(OnNextExit != null) {
			OnNextExit();
			OnNextExit = null;
		}
	}
}

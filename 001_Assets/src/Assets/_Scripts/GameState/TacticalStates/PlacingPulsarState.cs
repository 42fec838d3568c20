using UnityEngine;

/// <summary>
/// Handles one placement. Press spawns a preview from the pool, holding moves it, and release
/// places or discards it, then returns to WaitForInputState.
/// </summary>
public class PlacingPulsarState : IState
{
	private bool isDone;
	
	private GameObject mPlacementPulsar;
	/// <summary>
	/// Added to the ground hit's z. A hit at z=5 puts the preview at z=18.
	/// </summary>
	private float mPulsarPlacementOffsetZ = 13;			// How much to move the spawned pulsar forward to get it visible to camera
	
	public PlacingPulsarState() {
	}
	
	public void Enter( StateMachine runner ) {
		// The state object is reused, so the flag is reset on each entry.
		isDone = false;

		// Handlers are assigned, not added, replacing any others. Exit sets them back to null.
		Singleton<InputManager>.Instance.OnMouseDown = HandleMouseDown;
		Singleton<InputManager>.Instance.OnMouseUp = HandleMouseUp;
		Singleton<InputManager>.Instance.OnMouseStay = HandleMouseStay;

		// Pausing or ending the match finishes placement. The bool overload discards the winner
		// flag.
		Match.OnMatchPaused += SetDone;
		Match.OnMatchEnded += SetDone;

		Singleton<DragMap>.Instance.OnCancelDrag = HandleCheckInputCancelDrag;
	}

	public void Exit() {
		if (mPlacementPulsar != null)
		{
			// A preview that was never placed goes back to the pool on leaving.
			PoolManager.RemovePulsarFromPool(PoolManager.PulsarPoolDictionary[mPlacementPulsar.name]);
			mPlacementPulsar = null;
		}

		Match.OnMatchPaused -= SetDone;
		Match.OnMatchEnded -= SetDone;

		Singleton<InputManager>.Instance.OnMouseDown = null;
		Singleton<InputManager>.Instance.OnMouseUp = null;
		Singleton<InputManager>.Instance.OnMouseStay = null;

		Singleton<DragMap>.Instance.OnCancelDrag = null;
	}

	void SetDone(bool playerWon) {
		SetDone();
	}

	void SetDone() {
		isDone = true;
	}

	bool HandleCheckInputCancelDrag() {
		return true;
	}
	
	void HandleMouseDown() {
		SpawnPulsar();
	}
	
	void HandleMouseUp() {
		PlacePulsar();
		Singleton<Match>.Instance.CheckOverlaps();
	}
	
	void HandleMouseStay() {
		PulsarPlacement();
		Singleton<Match>.Instance.CheckOverlaps();
	}
	
	public int Update( float delta ) {
		if( isDone ) {
			return TacticalStateType.WaitForInputState;
		}
		
		// The Z key also leaves placement.
		if(Input.GetKeyDown(KeyCode.Z)) {
			return TacticalStateType.WaitForInputState;
		}
		
		return TacticalStateType.None;
	}
	
	/// <summary>
	/// Spawns and moves the "placement pulsar" into the position the pulsar will be placed into.
	/// Uses whatever pulsar prefab is linked in MatchEffects.
	/// </summary>
	void SpawnPulsar() {
		// Only one preview exists at a time. A repeated press only reapplies its height.
		if(mPlacementPulsar == null) {
			Vector3 groundMousePosition = GetGroundMousePosition();
			groundMousePosition.z += mPulsarPlacementOffsetZ;
			groundMousePosition.y = Singleton<DefDataManager>.Instance.matchConstants.PulsarVerticalOffset;

			mPlacementPulsar = PoolManager.Pools["Pulsars"].Spawn(Singleton<MatchEffects>.Instance.pulsarPrefab, groundMousePosition, Quaternion.identity);
			Pulsar pulsarComponent = mPlacementPulsar.GetComponent<Pulsar>();
			PoolManager.AddPulsarToPool(pulsarComponent);

		} else {
			mPlacementPulsar.transform.SetPositionY(Singleton<DefDataManager>.Instance.matchConstants.PulsarVerticalOffset);
		}
	}

	/// <summary>
	/// Finishes the process of placing a Pulsar onto the map at the player's input position `PlacementPulsar`.
	/// If the pulsar is placeable, spend the AuricEnergy and set the pulsar component later. 
	/// Otherwise, remove the pulsar from the pool and clear the `PlacementPulsar` variable.
	/// </summary>
	void PlacePulsar() {
		Pulsar pulsarComponent = null;

		if (mPlacementPulsar != null) {
			pulsarComponent = mPlacementPulsar.GetComponent<Pulsar>();
		}

		if (pulsarComponent != null) {
			// Energy is spent only if the placement check passes. If spending fails, the preview
			// is discarded.
			if (pulsarComponent.CheckPlaceable() && Singleton<Match>.Instance.SpendAuricEnergy(Singleton<DefDataManager>.Instance.matchConstants.PulsarCost)) {

				// The label shows the cost as a negative reward.
				Singleton<Match>.Instance.DisplayRewardLabel(mPlacementPulsar.transform.position, -Singleton<DefDataManager>.Instance.matchConstants.PulsarCost);
				pulsarComponent.Place();
				// Cleared so Exit does not return the placed pulsar to the pool.
				mPlacementPulsar = null;

				Singleton<Match>.Instance.ModifySupply(Match.PULSAR_SUPPLY);

				Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.PULSARS_BUILT, 1);
				// One pulsar per entry into this state.
				isDone = true;
			} else {
				PoolManager.RemovePulsarFromPool(pulsarComponent);
				mPlacementPulsar = null;
			}
		}
	}

	// Simply updates the current position of the `PlacementPulsar` each frame 
	// with some constants to reorient the placement to a more favorable location
	void PulsarPlacement() {
		if (mPlacementPulsar != null) {
			Vector3 groundMousePosition = GetGroundMousePosition();
			groundMousePosition.z += mPulsarPlacementOffsetZ;
			groundMousePosition.y = Singleton<DefDataManager>.Instance.matchConstants.PulsarVerticalOffset;
			mPlacementPulsar.transform.position = groundMousePosition;
  		}
	}

	/// <summary>
	/// Gets the position of where the mouse is pointing at on the ground, despite actually picking-up UI collision inputs.
	/// </summary>
	/// <returns>The ground mouse position.</returns>
	public static Vector3 GetGroundMousePosition() {
		// Casts onto the horizontal plane y=0 from Camera.main.
		Plane plane = new Plane(Vector3.up, Vector3.zero);
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		float distance;
		if (plane.Raycast (ray, out distance)) {
			return ray.GetPoint (distance);
		} else {
			// With no hit, for example a ray pointing above the horizon, the origin is returned,
			// and callers still add their offsets.
			return new Vector3(0, 0, 0);
		}
	}
}

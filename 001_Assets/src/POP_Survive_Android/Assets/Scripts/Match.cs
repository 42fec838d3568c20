/*
 * Runs one match as a scene singleton: LoadMatch builds the camera region and preloads the map,
 * and the map's load callback calls StartMatch. StartMatch resets per-match state, starts three
 * named coroutines and raises the start events. From then on, LateUpdate counts playtime and
 * spawns pings, the coroutines pay auric income, run tutorials and reveal Navita inside pulsar
 * vision circles, and ModifyAuricEnergy / ModifySupply keep the budgets and broadcast them through
 * static events. When every portal dies or another caller raises OnMatchEnded, GameOver pays
 * rewards, and showMatchVictoryNarrative waits for the narrative before showing the results
 * popups. QuitGame leaves the match state and registers CleanupMatch to run on exit, which returns
 * pooled objects and unloads the match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Match : Singleton<Match>
{
	/// <summary>
	/// Damage each strike missile carries; StrikeMissileBarrage and StrikeMissileEffect fire four
	/// per target, so one barrage sends 4 × 1200 = 4800 in total.
	/// </summary>
	public const int RECON_ABILITY_THREE_DAMAGE = 1200;

	/// <summary>
	/// Inputs to the ping timer in LateUpdate: interval = BASE − alive × REDUCTION, clamped below
	/// at MIN. With 10 alive that is 10 − 3 = 7 s; with 24 alive it is 2.8, raised to 3 s, so 24 or
	/// more alive Navita all share the 3 s floor.
	/// </summary>
	public const float BASE_PING_INTERVAL = 10f;
	public const float MIN_PING_INTERVAL = 3f;
	public const float PING_INTERVAL_REDUCTION_PER_NAVITA = 0.3f;
	/// <summary>
	/// ShowMatchResultsPopup multiplies the NAVITA_AFFECTED_BY_RECON_ABILITIES stat by this to get
	/// bonus nanos: 7 affected gives (int)(7 × 3) = 21.
	/// </summary>
	public const float NAVITA_AFFECTED_BY_RECON_ABILITIES_NANOS_MULTIPLER = 3f;

	public const float DIFFICULTY_INCREASE = 0.6f; // percentage
	/// <summary>
	/// Per-level reward step used by GetDifficultyMultipler: level 1 gives 0 and level 3 gives (3 −
	/// 1) × 0.3 = 0.6.
	/// </summary>
	public const float DIFFICULTY_REWARD_INCREASE = 0.3f;

	/// <summary>
	/// Playtime in seconds for the match with defId 10; LateUpdate starts the bomb sequence when
	/// the stat reads exactly BOMB_MATCH_TIME + 1, i.e. 511.
	/// </summary>
	public const int BOMB_MATCH_TIME = 510;
	/// <summary>
	/// Supply units a pulsar or an array takes up; EnoughSupply adds them to curSupply before it
	/// compares against the limit.
	/// </summary>
	public const int PULSAR_SUPPLY = 10;
	public const int ARRAY_SUPPLY = 3;

	// Match Intelligence Events
	public delegate void PlayerHpModified(int delta, int curHp, int maxHp);
	public delegate void AuricEnergyModified(int delta, int curAuricEnergy, int maxAuricEnergy);
	public delegate void SupplyModified(int delta, int curSupply, int maxSupply);
	public delegate void MatchEnded(bool playerWon);

	/// <summary>
	/// Static events, so listeners need no Match reference; a C# event can only be raised inside
	/// its class, which is why each has a Trigger method at the end of the class that null-checks
	/// before invoking.
	/// </summary>
	public static event EventManager.VoidDelegate OnMatchStarted;
	public static event MatchEnded OnMatchEnded;
	public static event EventManager.VoidDelegate OnMatchPaused;
	public static event EventManager.VoidDelegate OnMatchUnpaused;
	public static event EventManager.VoidDelegate OnUpdateEdcArrayDetailsPanel;
	public static event PlayerHpModified OnPlayerHpModified;
	public static event AuricEnergyModified OnAuricEnergyModified;
	public static event SupplyModified OnSupplyModified;

	public static bool HIDE_BUFF_ICONS = true;
	public static float LASER_WIDTH = 36f;

	/// <summary>
	/// Recomputed on every running frame from numNavitaAlive, so it follows the current alive
	/// count.
	/// </summary>
	private float mPingInterval;
	private PopupDataGameOver popupData;
	/// <summary>
	/// Fixed ring of NAVITA_PING_POOL_SIZE ping objects built once in Initialize;
	/// mNextNavitaPingPoolIndex is the next slot SpawnNavitaPing reuses, and it wraps to 0 after
	/// the last slot.
	/// </summary>
	private List<NavitaPing> mNavitaPingPool;
	private int mNextNavitaPingPoolIndex;
	private const int NAVITA_PING_POOL_SIZE = 20;

	/// <summary>
	/// Each failed Enemies-pool spawn in SpawnNavitaAtLocation multiplies navitaOverSpawnMultiplier
	/// by this, so two failures give 1.05 × 1.05 = 1.1025; StartMatch puts it back to 1.
	/// </summary>
	private const float OVERSPAWN_COMPOUND_FACTOR = 1.05f;

	public ViewModeType ViewMode;

	public Camera mapRaycastCam = null;
	public Camera slippyMapsCamera = null;
	public string CurrentMatchFileName;
    public string CurrentMissionFileName;
	public List<DefEdcArray> mEquippedEdcArrayDefs;

	/// <summary>
	/// Holds coroutine names only. StartMatch starts them with StartCoroutine(string), and
	/// StopAllCachedCoroutines stops them by the same names.
	/// </summary>
	ArrayList mCoroutines = new ArrayList();
	/// <summary>
	/// Routines registered from outside through AddCoroutineReference. They are stopped by
	/// reference, because StopCoroutine(string) only reaches routines that were started by name.
	/// </summary>
	List<IEnumerator> mCoroutineReferences = new List<IEnumerator>();

	public bool matchRunning
	{
		get
		{
			return mMatchRunning;
		}
		set
		{
			mMatchRunning = value;
		}
	}

	public bool mMatchRunning = false; // Use the getter and setter above
	public bool spedUp = false;
	float spedUpThreshold = 0; // spedThreshold <= spedUpNavita.routeAnimator.Delta
	/// <summary>
	/// LateUpdate watches this Navita's route progress to end the opening speed-up. Nothing in this
	/// class assigns it, and the check is skipped while it is null.
	/// </summary>
	public Navita spedUpNavita = null;

	public bool matchHudReset = false;

	/// <summary>
	/// In this class the budgets change only in StartMatch, GiveInfiniteAE and the Modify methods,
	/// and the Modify methods also raise the matching events.
	/// </summary>
	public int curAuricEnergy { get; private set; }
	public int maxAuricEnergy { get; private set; }
	public DefMatch currentMatchDef { get; private set; }
	public int curSupply { get; private set; }
	public int maxSupply { get; private set; }

	public float navitaOverSpawnMultiplier = 1f;

	public bool paused = false;
	/// <summary>
	/// Nanos from Navita kills in the current match. StartMatch zeroes it, and GameOver pays it out
	/// on both a win and a loss.
	/// </summary>
	public int navitaNanosEarned = 0;
	public float spedUpModifier = 1f; // use this to speed up navita
	public DataStats dataStats = null;
	/// <summary>
	/// Drives the ping interval in LateUpdate. This class only resets it to 0 in StartMatch.
	/// </summary>
	public int numNavitaAlive = 0;

	/// <summary>
	/// When true, pulsars not yet placed also reveal Navita in CheckPulsarNavitaOverlap, but only
	/// if their CheckOverlap succeeds; the field starts false.
	/// </summary>
	private bool mUnplacedPulsarsRevealNavita = false;
	/// <summary>
	/// Captured in StartMatch, before GameOver can mark the match complete, so that
	/// ShowMatchResults can tell a first win from a repeat win.
	/// </summary>
	private bool mPreviouslyCompleted;
	private PointZeroPulsar mPointZeroPulsar;
	/// <summary>
	/// StartMatch sets it and UnloadMatch clears it. While it is true, LoadMatch keeps the existing
	/// currentMatchDef.
	/// </summary>
	private bool mMatchLoaded;
	/// <summary>
	/// The list taken from PoolManager.PulsarPool in StartMatch; the methods that loop over it need
	/// StartMatch to have run first.
	/// </summary>
	private List<Pulsar> mPulsarPool;

	/// <summary>
	/// One flag per recon ability; StartMatch replaces it with a fresh all-false array.
	/// </summary>
	public bool[] reconAbilitiesUsed = new bool[3];

	/// <summary>
	/// Initialize runs from Awake, so navitaPingParent must already be assigned and
	/// GameStateMachine.Instance must already hold its cameras when this component wakes.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		Initialize();
	}

	public void Initialize()
	{
		LocateObjects();
		mNextUniqueId = 0;
		// Queues names only; nothing starts here, because StartMatch starts and
		// StopAllCachedCoroutines stops by these names.
		mCoroutines.Add("TickUpdateAuricEnergy");
		mCoroutines.Add("CheckTutorial");
		mCoroutines.Add("CheckPulsarNavitaOverlap");
		matchRunning = false;
		mMatchLoaded = false;

		// The null check keeps Initialize from building a second ping pool if it is called again.
		if (mNavitaPingPool == null)
		{
			mNavitaPingPool = new List<NavitaPing>();
			for (int i = 0; i < NAVITA_PING_POOL_SIZE; i++)
			{
				GameObject PingPrefab = Resources.Load("NavitaPing") as GameObject;
				GameObject pingObject = Instantiate(PingPrefab) as GameObject;
				NavitaPing ping = pingObject.GetComponent<NavitaPing>();
				// Pings are parented under navitaPingParent; SpawnNavitaPing reactivates them
				// later rather than creating new ones.
				ping.gameObject.transform.SetParent(navitaPingParent.transform);
				mNavitaPingPool.Add(ping);
			}
		}
	}

	void LocateObjects()
	{
		// Both cameras come from GameStateMachine; the raycasts and SetCam below use
		// mapRaycastCam.
		mapRaycastCam = GameStateMachine.Instance.mainCamera;
		slippyMapsCamera = GameStateMachine.Instance.mapCamera;
	}

	int mNextUniqueId = 0;
	/// <summary>
	/// Post-increment hands out 0, 1, 2 and so on; the counter restarts only in Initialize.
	/// </summary>
	public int GetUniqueId()
	{
		return (mNextUniqueId++);
	}

	void SelectDefaultMatch()
	{
		CurrentMatchFileName = MatchManager.Instance.shortFileName;
	}

	void OnEnable()
	{
		// Handlers are bound on enable and removed on disable; the events are static, so a
		// disabled Match stops handling them.
		OnMatchEnded += GameOver;
		EventManager.OnEnemyReachedPathEnd += EnemyReachedPathEnd;
		EventManager.OnNavitaBaseDestroyed += HandleOnNavitaPortalDestroyed;
	}
	void OnDisable()
	{
		EventManager.OnEnemyReachedPathEnd -= EnemyReachedPathEnd;
		OnMatchEnded -= GameOver;
		EventManager.OnNavitaBaseDestroyed -= HandleOnNavitaPortalDestroyed;
	}

	public void UnloadMatch()
	{
		// Clearing mMatchLoaded lets the next LoadMatch adopt its matchDef as currentMatchDef.
		MatchManager.Unload();
		mMatchLoaded = false;
	}

	/// <summary>
	/// Puts the map camera at x 0 and height y, then sets z to the negated MathHelpers.GetZOffset
	/// of that height and the camera's x rotation, so the z offset follows the camera's pitch.
	/// </summary>
	private void SetCam(float y)
	{
		Vector3 pos = Vector3.zero;
		pos.z = 0;
		pos.y = y;

		pos.z = -MathHelpers.GetZOffset(pos.y, mapRaycastCam.transform.rotation.eulerAngles.x);
		mapRaycastCam.transform.position = pos;
	}

	public float GetCameraDistanceToMap()
	{
		return MathHelpers.GetCameraDistanceToGround(mapRaycastCam);
	}


	public float GetCameraZOffset()
	{
		return -MathHelpers.GetCameraZOffset(mapRaycastCam);
	}

	private float mSecondTick = 0.0f;
	private float mPingTick = 0.0f;
	
	/// <summary>
	/// Per-frame timers for playtime and pings, plus the end of the opening speed-up.
	/// </summary>
	void LateUpdate()
	{
		if (matchRunning)
		{
			// Both timers add scaled deltaTime, so they stand still while Pause holds timeScale at
			// 0.
			mSecondTick += Time.deltaTime;
			mPingTick += Time.deltaTime;

			// Whole seconds go into MATCH_PLAYTIME and the fraction carries over: a tick of 1.3
			// adds 1 and leaves 0.3.
			if (mSecondTick >= 1f)
			{
				PlayerDataManager.Instance.ModifyStat(GameStatType.MATCH_PLAYTIME, Mathf.FloorToInt(mSecondTick));
				mSecondTick = mSecondTick - Mathf.Floor(mSecondTick);

				// The test is equality, not greater-or-equal, so the sequence starts only on the
				// tick where the stat reads exactly 511.
				if (currentMatchDef.defId == 10 && dataStats.ReadValue(GameStatType.MATCH_PLAYTIME) == BOMB_MATCH_TIME + 1)
				{
					// Input stays off through the camera tween and explosion until BombEndMatch
					// turns it back on.
					InputManager.Instance.SetInputActive(false);
					BlowUpBomb();
				}
			}

			mPingInterval = BASE_PING_INTERVAL - (numNavitaAlive * PING_INTERVAL_REDUCTION_PER_NAVITA);
			mPingInterval = Mathf.Clamp(mPingInterval, MIN_PING_INTERVAL, int.MaxValue);
			
			// No pings are spawned during the speed-up. Subtracting the interval keeps any
			// overshoot: a tick of 7.4 with an interval of 7 leaves 0.4.
			if (mPingTick > mPingInterval && !spedUp)
			{
				mPingTick -= mPingInterval;
				SpawnNavitaPing();
			}

		}

		// This check sits outside the matchRunning block, so it also runs while the match is
		// paused or stopped.
		if(spedUp && spedUpNavita != null)
		{
			// Delta is compared with the threshold set by SpeedUpUntilPathPercentage; with 0.75,
			// the speed-up ends on the first frame where Delta passes 0.75.
			if(spedUpNavita.routeAnimator.Delta > spedUpThreshold)
			{
				EndSpeedUp();
			}
		}
	}

	/// <summary>
	/// If a narrative object exists, the camera first tweens to it and the explosion follows 1 unit
	/// later through CallActionDelayed; otherwise the explosion plays at once.
	/// </summary>
	private void BlowUpBomb()
	{
		TweenToThisBeforeDialog[] narrative = FindObjectsOfType(typeof(TweenToThisBeforeDialog)) as TweenToThisBeforeDialog[];
		SoundEffect.Play("ar_ability_3");

		if (narrative.Length > 0)
		{
			TweenToNarrativeThing();
			this.CallActionDelayed(BlowUpBombExplosion, 1f);
		}
		else
		{
			BlowUpBombExplosion();
		}
	}

	private void BlowUpBombExplosion()
	{
		GameObject particle = GameObject.Find("BombExplosionParticle");
		if (particle != null)
		{
			particle.GetComponentInChildren<ParticleSystem>().Play();
		}

		// BombEndMatch runs 2 units after the particle starts.
		this.CallActionDelayed(BombEndMatch, 2f);
	}

	private void BombEndMatch()
	{
		InputManager.Instance.SetInputActive(true);
		// Deals 1.5 × the pulsar's current hp, more than it has left: at 800 hp it takes 1200.
		MatchManager.Instance.PointZeroPulsar.TakeDamage(MatchManager.Instance.PointZeroPulsar.curHp * 1.5f);
	}

	/// <summary>
	/// Casts from the cursor through mapRaycastCam, up to 300 units, against the edcArray mask. A
	/// hit also selects the array's owning pulsar; a miss sets SelectedEdcArray to null but leaves
	/// SelectedPulsar as it was.
	/// </summary>
	public EdcArray RaycastEdcArray()
	{
		EdcArray returnArray = null;
		Ray ray = Match.Instance.mapRaycastCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 300, MatchMasks.edcArray))
		{
			returnArray = hit.collider.GetComponentInParent<EdcArray>();
			if (returnArray != null)
			{
				SelectedPulsar = returnArray.pulsarOwner;
			}
		}

		SelectedEdcArray = returnArray;

		return SelectedEdcArray;
	}

	/// <summary>
	/// Returns only a free grid cell. A blocked cell, or one that already holds an array, counts as
	/// no hit and leaves SelectedGrid null; a free cell also selects its owning pulsar.
	/// </summary>
	public Grid RaycastGrid()
	{
		Grid returnGrid = null;
		Ray ray = Match.Instance.mapRaycastCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 300, MatchMasks.grid))
		{
			returnGrid = hit.collider.GetComponent<Grid>();
			if (returnGrid != null && (returnGrid.blocked || returnGrid.array != null))
			{
				returnGrid = null;
			}
			else
			{
				SelectedPulsar = returnGrid.pulsarOwner;
			}
		}

		SelectedGrid = returnGrid;
		return SelectedGrid;
	}

	/// <summary>
	/// RaycastAll gathers every pulsar under the cursor. If the current SelectedPulsar is among
	/// them it is returned, so selection stays on it when pulsars overlap; otherwise the last
	/// pulsar in the hit array wins. Unlike the other raycasts, this one does not change the
	/// selection.
	/// </summary>
	public Pulsar RaycastPulsar()
	{
		Ray ray = Match.Instance.mapRaycastCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] thingsHit = Physics.RaycastAll(ray, 300, MatchMasks.pulsar);
		bool selectedPulsarHit = false;
		Pulsar returnPulsar = null;
		foreach (RaycastHit hit in thingsHit)
		{
			Pulsar p = hit.collider.GetComponent<Pulsar>();

			if(p == SelectedPulsar)
			{
				selectedPulsarHit = true;
				break;
			}
			else if (p != null)
			{
				returnPulsar = p;
			}
		}
		if(selectedPulsarHit)
		{
			return SelectedPulsar;
		}
		else
		{
			return returnPulsar;
		}

	}

	/// <summary>
	/// Takes the first collider on the portal mask and returns null when that collider has no
	/// NavitaPortal component.
	/// </summary>
	public NavitaPortal RaycastNavitaPortal()
	{
		NavitaPortal returnPortal = null;
		Ray ray = Match.Instance.mapRaycastCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 300, MatchMasks.portal))
		{
			returnPortal = hit.collider.GetComponent<NavitaPortal>();
		}
		return returnPortal;
	}

	/// <summary>
	/// Placement needs both PulsarCost in energy and room for PULSAR_SUPPLY.
	/// </summary>
	public bool CanPlacePulsar()
	{
		bool enoughSupply = EnoughSupply(PULSAR_SUPPLY);
		return curAuricEnergy >= DefDataManager.Instance.matchConstants.PulsarCost && enoughSupply;
	}

	/// <summary>
	/// Compares against MatchManager.Instance.maxSupply, not this class's copy, and reaching the
	/// limit is allowed: with max 30, cur 20 and cost 10, 30 ≤ 30 is true, while cur 21 fails.
	/// </summary>
	public bool EnoughSupply(int cost)
	{
		return this.curSupply + cost <= MatchManager.Instance.maxSupply;
	}

	/// <summary>
	/// cost is auric energy only; the supply check always uses ARRAY_SUPPLY.
	/// </summary>
	public bool CanPlaceArray(int cost)
	{
		bool enoughSupply = EnoughSupply(ARRAY_SUPPLY);
		return curAuricEnergy >= cost && enoughSupply;
	}

	/// <summary>
	/// Recomputes path heights and portal visibility. StartMatch calls it after setup, and
	/// CleanupMatch calls it after pooled objects are returned.
	/// </summary>
	public void CheckOverlaps()
	{
		CheckPulsarPathOverlap();
		CheckPulsarPortalOverlap();
	}

	private const float MAX_DISTANCE_OUT_OF_CAMERA_REGION = 50f;
	/// <summary>
	/// For each path point, a ray cast downward from 50 above the point, 100 long, against
	/// pulsarVision tells whether any pulsar vision covers the point. Covered points move to
	/// NavitaVerticalOffset and uncovered points to −1.
	/// </summary>
	private void CheckPulsarPathOverlap()
	{
		Ray ray = new Ray(Vector3.zero, Vector3.down);
		bool pathHasPulsar;
		float curPathY = 0f;
		float newPathY = 0f;

		foreach (LineRenderer line in MatchManager.Instance.lineRenderers)
		{
			// The array from LineRendererPositions is changed in place, so the stored positions
			// keep the new heights for the next call.
			Vector3[] positions = MatchManager.Instance.LineRendererPositions[line];
			pathHasPulsar = false;
			for (int i = 0; i < positions.Length; i++)
			{
				curPathY = positions[i].y;
				// The lift applies only to the ray origin and is undone before the comparison
				// below.
				positions[i].y += MAX_DISTANCE_OUT_OF_CAMERA_REGION;
				ray.origin = positions[i];
				pathHasPulsar = Physics.Raycast(ray, 100f, MatchMasks.pulsarVision);
				positions[i].y = curPathY;
				newPathY = pathHasPulsar ? DefDataManager.Instance.matchConstants.NavitaVerticalOffset : -1f;
				// SetPosition runs only for points whose height changed: a point at −1 that comes
				// into vision moves up once, and later calls leave it alone.
				if (curPathY != newPathY)
				{
					positions[i].y = newPathY;
					line.SetPosition(i, positions[i]);
				}
			}
		}
	}

	/// <summary>
	/// Living portals are shown when their circle overlaps the vision circle of the point-zero
	/// pulsar or of any enabled pulsar that is placed or passes CheckOverlap, and hidden otherwise.
	/// Dead portals are skipped and keep their current state.
	/// </summary>
	void CheckPulsarPortalOverlap()
	{
		NavitaPortal curPortal = null;
		List<NavitaPortal> portals = MatchManager.Instance.Portals;
		for (int i = 0; i < portals.Count; ++i)
		{
			curPortal = portals[i];
			if (curPortal.IsAlive())
			{
				bool collidingWithPulsar = false;
				if (CollisionHelpers.CircleCollision(mPointZeroPulsar.transform.position, mPointZeroPulsar.GetVisionRadius(), curPortal.transform.position, curPortal.radius))
				{
					collidingWithPulsar = true;
				}
				Pulsar curPulsar = null;
				for (int j = 0; j < mPulsarPool.Count; ++j)
				{
					curPulsar = mPulsarPool[j];
					if (curPulsar != null && curPulsar.enabled)
					{
						// Unplaced pulsars count here whenever CheckOverlap passes, whatever
						// mUnplacedPulsarsRevealNavita holds.
						if (!collidingWithPulsar && (curPulsar.placed || curPulsar.CheckOverlap()) &&
							CollisionHelpers.CircleCollision(curPulsar.transform.position, curPulsar.GetVisionRadius(), curPortal.transform.position, curPortal.radius))
						{
							collidingWithPulsar = true;
						}
					}
				}
				if (collidingWithPulsar) curPortal.Show();
				else curPortal.Hide();
			}
		}
	}

	/// <summary>
	/// Every 0.25 s of scaled time, each living Navita is shown if its position lies inside the
	/// vision circle of the point-zero pulsar or of an enabled, placed pulsar, and hidden
	/// otherwise. The point-zero test runs first so the pool loop can be skipped, and dead Navita
	/// are left untouched.
	/// </summary>
	IEnumerator CheckPulsarNavitaOverlap()
	{
		while (true)
		{
			yield return new WaitForSeconds(.25f);
			foreach (Navita navita in PoolManager.NavitaPool.Values)
			{
				if (navita.IsAlive())
				{
					bool collidingWithPulsar = false;
					if (CollisionHelpers.CircleContainsPoint(mPointZeroPulsar.GetVisionRadius(), mPointZeroPulsar.capsuleCollider.transform.position, navita.transform.position))
					{
						collidingWithPulsar = true;
					}
					else
					{
						Pulsar curPulsar = null;
						for (int i = 0; i < mPulsarPool.Count; ++i)
						{
							curPulsar = mPulsarPool[i];
							if (curPulsar != null && curPulsar.enabled)
							{
								if (!collidingWithPulsar) // Allows us to skip overlap check if already true.
								{
									if (curPulsar.placed || (mUnplacedPulsarsRevealNavita && curPulsar.CheckOverlap()))
									{
										if (CollisionHelpers.CircleContainsPoint(curPulsar.GetVisionRadius(), curPulsar.capsuleCollider.transform.position, navita.transform.position))
										{
											collidingWithPulsar = true;
											break;
										}
									}
								}
							}
						}
					}

					if (collidingWithPulsar) navita.SetVisible(true, false);
					else navita.SetVisible(false, false);
				}
			}
		}
	}

	/// <summary>
	/// Intersects Camera.main's cursor ray with the plane y = 0. When the ray is parallel to the
	/// plane or points away from it, the method returns the origin, which looks the same as a real
	/// hit at the origin.
	/// </summary>
	public static Vector3 GetGroundMousePosition()
	{
		Plane plane = new Plane(Vector3.up, Vector3.zero);
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

		float distance;
		if (plane.Raycast(ray, out distance))
		{
			return ray.GetPoint(distance);
		}
		return new Vector3(0f,0f,0f);
	}

	/// <summary>
	/// Same plane test as GetGroundMousePosition, but through the screen centre, giving the ground
	/// point the camera looks at.
	/// </summary>
	public static Vector3 GetGroundCameraPosition()
	{
		Plane plane = new Plane(Vector3.up, Vector3.zero);
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

		float distance;
		if (plane.Raycast(ray, out distance))
		{
			return ray.GetPoint(distance);
		}
		return new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Records the file and mission names, builds the camera region from the match's region
	/// definition, places the camera and hands off to SetupMap; the match itself starts later, from
	/// the map's load callback.
	/// </summary>
	public void LoadMatch(DefMatch matchDef, Vector3 matchOriginWorldPosition, string fileNameOveride = "")
	{
		CurrentMatchFileName = matchDef.fileName;
        CurrentMissionFileName = matchDef.missionDef.name;
		// A non-empty override replaces only the file name; the region and mission still come from
		// matchDef.
		if (fileNameOveride != string.Empty)
		{
			CurrentMatchFileName = fileNameOveride;
		}

		// While a match is loaded, the earlier currentMatchDef is kept even though the file name
		// above has changed.
		if (!mMatchLoaded)
		{
			currentMatchDef = matchDef;
		}

		matchOriginWorldPos = matchOriginWorldPosition;

		// Each call creates a new region object. cameraRegion must be set before SetupMap, which
		// passes it to the map and reads CamBL and CamTR.
		GameObject goBattleRegion = new GameObject("MatchCamRegion");
		cameraRegion = goBattleRegion.AddComponent<CameraRegion>();
		SerializedRect rect = Singleton<MatchDataManager>.Instance.GetRegionDef(matchDef.fileName);
		cameraRegion.Initialize(rect);

		SetCam(120); // Temporary, for easy viewing.
		SetupMap();
	}

	private Vector3 matchOriginWorldPos = Vector3.zero;
	private void SetupMap()
	{
		// The match origin has to be stored before PreLoad reads matchOriginLLA back on the line
		// below.
		Vector3 matchOriginLLA = TranslationHelpers.RelativeLLA(LocationService.Instance.gameOriginLLA, Vector3.zero, matchOriginWorldPos);
		LocationService.Instance.SetMatchOrigin(matchOriginLLA);

		// StartMatch is registered as the map's OnMapLoaded callback, so the match begins from the
		// map rather than from LoadMatch.
		ClandestineMap.Instance.OnMapLoaded = StartMatch;
		ClandestineMap.Instance.SetMatchRegion(cameraRegion);
		ClandestineMap.Instance.PreLoad("mission" + currentMatchDef.missionDef.defId, ZoomType.Tactical, LocationService.Instance.matchOriginLLA);

		// The region corners are converted relative to originLLA, whereas the match origin above
		// uses gameOriginLLA.
		bottomLeftLLA = TranslationHelpers.RelativeLLA(LocationService.Instance.originLLA, Vector3.zero, cameraRegion.CamBL);
		topRightLLA = TranslationHelpers.RelativeLLA(LocationService.Instance.originLLA, Vector3.zero, cameraRegion.CamTR);

		PropboxManager.Instance.SetPropbox(currentMatchDef.missionDef.defId, currentMatchDef.defId);
	}

	Vector3 bottomLeftLLA = Vector3.zero;
	Vector3 topRightLLA = Vector3.zero;
	Vector3 closestPointInCameraRegionLLA = Vector3.zero;

	public bool IsPlayerOutOfRange()
	{
		// The distance from world origin is rounded before the test: with AR_RANGE 100, 100.4
		// rounds to 100 and is in range, while 100.6 rounds to 101 and is out.
		int distance = Mathf.RoundToInt(Vector3.Distance(Vector3.zero, LocationService.Instance.playerMarker.transform.position));
		if (distance > GameManager.AR_RANGE)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Resets every per-match value, applies the defId-based speed-up, starts the named coroutines
	/// and raises the start events. It returns early if no point-zero pulsar exists, in which case
	/// the coroutines never start.
	/// </summary>
	public void StartMatch()
	{
		Session.Log(string.Format("Started Match: {0}", currentMatchDef.defId));
		
		string arrayLoadout = "Array Loadout:";
		foreach (DefEdcArray defEdcArray in PlayerDataManager.Instance.GetEquippedEdcArrayDefs())
		{
			arrayLoadout += string.Format(" {0} ({1})", defEdcArray.name, defEdcArray.defId.ToString());
		}
		Session.Log(arrayLoadout);

		GameManager.Instance.CreateUnitHudPanel();

		// Creates the PoolManager from Resources when none is present in the scene, before the
		// pool lookups below.
		if (FindObjectOfType<PoolManager>() == null)
		{
			GameObject PoolPrefab = Resources.Load("PoolManager") as GameObject;
			Instantiate(PoolPrefab);
		}

		PoolManager.EnsureExists();

		// PreLoad pulsars & arrays
		foreach (DefEdcArray defEdcArray in PlayerDataManager.Instance.GetEquippedEdcArrayDefs())
		{	
			// The options are indexed by defId − 1, so defId 1 maps to the first option; each
			// equipped array gets 10 preloaded instances.
			PoolManager.Pools["Arrays"]._PoolOptions[defEdcArray.defId - 1].preLoad = 10;
		}
		PoolManager.Pools["Arrays"].PreLoad();
		mPulsarPool = PoolManager.PulsarPool;

		if(MatchManager.MatchFileExists(CurrentMatchFileName))
		{
			// When the file exists, the MatchManager instance is replaced with one loaded from its
			// XML; otherwise the current one stays.
			MatchManager.SetInstance(MatchManager.LoadFromXml(CurrentMatchFileName));
		}
		mMatchLoaded = true;
		lastMatchVictoryState = false;

		mEquippedEdcArrayDefs = PlayerDataManager.Instance.GetEquippedEdcArrayDefs();

		if (mMatchLoaded == false)
		{
			Debug.LogError("StartMatch has been called without a fileName and no match is currently loaded.");
			return;
		}
		
		// Removes the title UI object by its clone name if it is still in the scene.
		GameObject TitleUI = GameObject.Find("Ecos_Operations_Prefab(Clone)");
		if (TitleUI != null)
		{
			Destroy(TitleUI);
		}

		MatchManager.Instance.Init();
		SetCam(120); // Temporary, for easy viewing.

		// A fresh DataStats per match; LateUpdate, GameOver and the results popup all read from
		// it.
		dataStats = new DataStats();
		dataStats.Init();

		maxAuricEnergy = MatchManager.Instance.maxAuricEnergy;
		curAuricEnergy = MatchManager.Instance.startingAuricEnergy;

		maxSupply = MatchManager.Instance.maxSupply;
		curSupply = 0;

		navitaNanosEarned = 0;
		mSecondTick = 0f;
		mPingTick = 0f;
		mPreviouslyCompleted = currentMatchDef.matchData.isComplete;
		matchHudReset = false;
		numOffensiveArraysBuilt = 0;
		spedUp = false;
		inArRange = false;
		spedUpModifier = 1f;
		navitaOverSpawnMultiplier = 1f;
		ResetNarrative();

		// Matches with defId above 2 start sped up: defId 14 runs to Delta 1 and the rest to 0.75.
		if (currentMatchDef.defId > 2)
		{
			if (currentMatchDef.defId == 14)
			{
				SpeedUpUntilPathPercentage(1);
			}
			else
			{
				SpeedUpUntilPathPercentage(.75f);
			}
		}

		numReconAbilitiesUsed = 0;
		reconAbilitiesUsed = new bool[3];
		numNavitaAlive = 0;
		mPointZeroPulsar = MatchManager.Instance.PointZeroPulsar;
		if (mPointZeroPulsar == null)
		{
			Debug.LogError("StartMatch: No Point Zero Pulsar in Scene.");
			return;
		}

		mPointZeroPulsar.transform.MoveCameraToTransform();
		TacticalStateMachine.Instance.Goto(TacticalStateType.WaitForInputState);

		// Started by name so StopAllCachedCoroutines can stop them by the same strings.
		foreach (string coroutine in mCoroutines )
		{
			StartCoroutine(coroutine);
		}

		// The events carry delta 0 so listeners can show the starting values.
		matchRunning = true; TriggerMatchStarted();
		TriggerAuricEnergyModified(0, curAuricEnergy, maxAuricEnergy);
		TriggerSupplyModified(0, curSupply, maxSupply);
		AnalyticsManager.Instance.UnityLogFunnelEvent("MatchStarted", currentMatchDef.defId);
		PlayerDataManager.Instance.UpdateStatsBeforeBattle();
		// Unpause sets timeScale back to 1 and matchRunning to true, clearing a pause left from
		// earlier.
		Unpause();
		GameManager.Instance.AllowDeviceSleep(false);

		// Resetting to NotSet lets Normal through; otherwise a higher track left from the previous
		// match would block it.
		mCurrentMusicTrack = MatchMusicType.NotSet;
		PlaylistController.Instances[0].ChangePlaylist("Match");
		HandleMusicEvent(MatchMusicType.Normal);

		GameManager.TriggerSwitchGameMode(GameModeType.Match);
		EventManager.TriggerShowEdcArrayDetails(false, 0);

		CheckOverlaps();

		matchRunning = true;
	}

	private MatchMusicType mCurrentMusicTrack = MatchMusicType.NotSet;
	/// <summary>
	/// MatchMusicType values act as priorities: a track plays only if its enum value is above the
	/// current one, unless ignorePriority is set.
	/// </summary>
	public void HandleMusicEvent(MatchMusicType newMusicType, bool ignorePriority = false)
	{
		if (newMusicType > mCurrentMusicTrack || ignorePriority)
		{
			switch (newMusicType)
			{
				case MatchMusicType.Normal:
					// A "none" clip plays nothing, yet mCurrentMusicTrack is still updated below,
					// so lower tracks stay blocked.
					if (currentMatchDef.musicNormal != "none")
					{
						PlaylistController.Instances[0].TriggerPlaylistClip(currentMatchDef.musicNormal);
					}
					break;
				case MatchMusicType.PortalDiscover:
					if (currentMatchDef.musicPortalDiscover != "none")
					{
						PlaylistController.Instances[0].TriggerPlaylistClip(currentMatchDef.musicPortalDiscover);
					}
					break;
				case MatchMusicType.PortalLowHp:
					if (currentMatchDef.musicPortalLowHp != "none")
					{
						PlaylistController.Instances[0].TriggerPlaylistClip(currentMatchDef.musicPortalLowHp);
					}
					break;
				// Win and lose clips have no "none" check and are always passed to the playlist.
				case MatchMusicType.MatchWin:
					PlaylistController.Instances[0].TriggerPlaylistClip(currentMatchDef.musicWin);
					break;
				case MatchMusicType.MatchLose:
					PlaylistController.Instances[0].TriggerPlaylistClip(currentMatchDef.musicLose);
					break;
			}
			mCurrentMusicTrack = newMusicType;
		}
	}

	/// <summary>
	/// timeScale 0 freezes scaled deltaTime and WaitForSeconds, which halts LateUpdate's timers and
	/// the coroutines; matchRunning false also makes MatchRunning() report false.
	/// </summary>
	public void Pause()
	{
		Session.Log("Match paused");
		paused = true;
		Time.timeScale = 0f;
		matchRunning = false;
		TriggerMatchPaused();
		GameManager.Instance.AllowDeviceSleep(true);
	}

	public void Unpause()
	{
		Session.Log("Match unpaused");
		paused = false;
		TriggerMatchUnpaused();
		matchRunning = true;
		Time.timeScale = 1f;
		GameManager.Instance.AllowDeviceSleep(false);
	}

	/// <summary>
	/// Starts a selected tutorial only when none is running; while one runs, it is aborted once
	/// MatchNearEnd reports true.
	/// </summary>
	private void RunTutorial()
	{
		if (TutorialManager.Instance.TutorialRunning() == false && matchRunning == true)
		{
			int tutorialToRun = TutorialManager.Instance.SelectTutorial();
			if (tutorialToRun != TutorialConstants.TUTORIAL_NONE)
			{
				TutorialManager.Instance.StartTutorial(tutorialToRun);
			}
		}
		else if (matchRunning == true && TutorialManager.Instance.MatchNearEnd()) {
			TutorialManager.Instance.AbortCurrentTutorial();
		}
	}

	public void QuitGame(tk2dUIItem obj)
	{
		if (TacticalStateMachine.Instance.currentStateType != TacticalStateType.WaitForInputState)
		{
		TacticalStateMachine.Instance.Goto(TacticalStateType.WaitForInputState);
		}
		Time.timeScale = 1f;
		GameManager.Instance.AllowDeviceSleep(true);
        GameCenterManagerBase.manager.SyncAllAchievements();
        // CleanupMatch is deferred until the state machine leaves the current state.
        GameStateMachine.Instance.OnNextExit = CleanupMatch;
		// The AR narrative opens only after a won match with missionDefId 6 and missionSubNumber
		// 2, when the next match is still locked, the intro flag is set and the outro flag is not;
		// every other case goes to Operations.
		if (lastMatchVictoryState
			&& currentMatchDef.matchData.missionDefId == 6 // Ichika
			&& currentMatchDef.matchData.matchDef.missionSubNumber == 2 // last match
			&& !currentMatchDef.GetNextMatchDef().matchData.isUnlocked // no further matches unlocked
			&& PlayerDataManager.Instance.FlagIsSet(FlagType.TUTORIAL_NUNCIO_AR_INTRO_COMPLETE)
			&& !PlayerDataManager.Instance.FlagIsSet(FlagType.END_OF_GAME_NUNCIO_AR_OUTRO_COMPLETE))
		{
			// The ready flag is saved before the state change so it persists across it.
			PlayerDataManager.Instance.SetFlag(FlagType.END_OF_GAME_NUNCIO_AR_OUTRO_READY);
			PlayerDataManager.Instance.SaveData();
			PropboxManager.Instance.ClearPropbox();
			GameStateMachine.Instance.Goto(GameStateType.ARNarrative);
		}
		else
		{
			GameStateMachine.Instance.Goto(GameStateType.Operations);
		}
	}

	/// <summary>
	/// The maximum is raised first so that the clamp in ModifyAuricEnergy does not cut the grant,
	/// and a delta of exactly INFINITY is left out of AE_EARNED.
	/// </summary>
	public void GiveInfiniteAE()
	{
		maxAuricEnergy = MatchEffects.INFINITY;
		ModifyAuricEnergy(MatchEffects.INFINITY);
	}

	/// <summary>
	/// Needs mPulsarPool, so it only works after StartMatch.
	/// </summary>
	public void GiveInfinitePulsarHealth()
	{
		for (int i = 0; i < mPulsarPool.Count; ++i)
		{
			mPulsarPool[i].GiveInfiniteHp();
		}
		if (mPointZeroPulsar != null)
		{
			mPointZeroPulsar.GiveInfiniteHp(MatchEffects.INFINITY);
			mPointZeroPulsar.CheckAndPowerUpPulsars();
		}
	}

	public void DisableAllPulsars()
	{
		for (int i = 0; i < mPulsarPool.Count; ++i)
		{
			// Each pooled pulsar takes a flat 99999 damage.
			mPulsarPool[i].TakeDamage(99999);
		}
	}

	public void DisplayRewardLabel(Vector3 position, int aeReward)
	{
		// Skipped in AR view mode.
		if (ViewMode != ViewModeType.AR)
		{
			// The label spawns at the panel's own position and is then handed the world position
			// through Follow.
			GameObject label = PoolManager.Pools["FloatingDeltaPanel"].Spawn(FloatingDeltaPanel.Instance.floatingDeltaTextPrefab, FloatingDeltaPanel.Instance.transform.position, Quaternion.identity);
			label.transform.localScale = Vector3.one;
			FloatingDeltaText floatingDeltaText = label.GetComponent<FloatingDeltaText>();
			floatingDeltaText.ShowAeAmount(aeReward);
			floatingDeltaText.Follow(position);
		}
	}

	/// <summary>
	/// Shown only while showDamageNumbers is on; this overload passes a fixed world position to
	/// Follow.
	/// </summary>
	public void DisplayDamageLabel(Vector3 position, int damage)
	{
		if (showDamageNumbers)
		{
			GameObject label = PoolManager.Pools["FloatingDeltaPanel"].Spawn(FloatingDeltaPanel.Instance.floatingDeltaTextPrefab, FloatingDeltaPanel.Instance.transform.position, Quaternion.identity);
			label.transform.localScale = Vector3.one;
			FloatingDeltaText floatingDeltaText = label.GetComponent<FloatingDeltaText>();
			floatingDeltaText.ShowDamageAmount(damage);
			floatingDeltaText.Follow(position);
		}
	}

	/// <summary>
	/// Same as the Vector3 overload, but passes the Transform to Follow.
	/// </summary>
	public void DisplayDamageLabel(Transform trans, int damage)
	{
		if (showDamageNumbers)
		{
			GameObject label = PoolManager.Pools["FloatingDeltaPanel"].Spawn(FloatingDeltaPanel.Instance.floatingDeltaTextPrefab, FloatingDeltaPanel.Instance.transform.position, Quaternion.identity);
			label.transform.localScale = Vector3.one;
			FloatingDeltaText floatingDeltaText = label.GetComponent<FloatingDeltaText>();
			floatingDeltaText.ShowDamageAmount(damage);
			floatingDeltaText.Follow(trans);
		}
	}

	/// <summary>
	/// The match is won only when no portal is alive; an empty portal list also counts as all dead
	/// and triggers a win.
	/// </summary>
	private void HandleOnNavitaPortalDestroyed()
	{
		bool allDead = true;
		foreach (NavitaPortal portal in MatchManager.Instance.Portals)
		{
			if (portal.IsAlive()) allDead = false;
		}


		if (allDead)
		{
			TriggerMatchEnded(true);
		}
	}

	/// <summary>
	/// Stops external routines by reference and the queued coroutines by name.
	/// </summary>
	void StopAllCachedCoroutines()
	{
		foreach (IEnumerator routine in mCoroutineReferences)
		{
			StopCoroutine(routine);
		}

		foreach (string coroutine in mCoroutines )
		{
			StopCoroutine(coroutine);
		}
	}

	public void AddCoroutineReference(IEnumerator routine)
	{
		mCoroutineReferences.Add(routine);
	}

	/// <summary>
	/// Runs on leaving the match state: it returns every pooled Navita, pulsar, array and
	/// projectile, resets portal waves, clears pool collections, restores the Operations playlist,
	/// saves, and unloads.
	/// </summary>
	public void CleanupMatch()
	{
		NotificationManager.Instance.ClearAllNotifications();

		// Stopped first, so the periodic coroutines no longer walk pools that the lines below
		// empty.
		StopAllCachedCoroutines();

		foreach (Navita navita in PoolManager.Pools["Enemies"].GetComponentsInChildren<Navita>())
		{
			navita.ReturnToPool();
		}

		foreach (Pulsar pulsar in PoolManager.Pools["Pulsars"].GetComponentsInChildren<Pulsar>())
		{
			pulsar.ReturnToPool();
		}

		foreach (EdcArray edcArray in PoolManager.Pools["Arrays"].GetComponentsInChildren<EdcArray>())
		{
			edcArray.SetRangeIndicatorVisibility(false);
			edcArray.SetAllInRangeTargetableIndicators(false);
			edcArray.ReturnToPool();
		}

		// After every array has been returned, a non-empty EdcArrayPool is logged as an error.
		if (PoolManager.EdcArrayPool.Count > 0)
		{
			Debug.LogError("Match.CleanUpMatch - edc array pool still contains {0} arrays, it should be empty", PoolManager.EdcArrayPool.Count);
		}

		foreach (Projectile projectile in PoolManager.Pools["Projectiles"].GetComponentsInChildren<Projectile>())
		{
			projectile.ReturnToPool();
		}

		foreach (NavitaPortal navitaSpawn in MatchManager.Instance.Portals)
		{
			navitaSpawn.waveManager.StopAndResetToFirstWave();
		}

		foreach (OffscreenIndicator indicator in OffscreenIndicatorPanel.Instance.GetComponentsInChildren<OffscreenIndicator>())
		{
			Destroy(indicator.gameObject);
		}

		mPointZeroPulsar.CleanUp();
		CheckOverlaps();

		if (commandCenter != null)
		{
			Destroy(commandCenter);
		}

		// Collections are cleared only after every object has gone back through ReturnToPool.
		PoolManager.NavitaPool.Clear();
		PoolManager.PulsarPool.Clear();
		PoolManager.PulsarPoolDictionary.Clear();
		PoolManager.EdcArrayPool.Clear();
		PoolManager.EdcArrayPoolDictionary.Clear();
		
		PlaylistController.Instances[0].ChangePlaylist("Operations", true);
		PlayerDataManager.Instance.SaveData();

		TutorialManager.Instance.AbortCurrentTutorial();

		// Done last; resets mMatchLoaded so the next LoadMatch adopts its definition.
		UnloadMatch();
	}

	/// <summary>
	/// Win path: Navita die after a 3.5 delay so the end animation can play, while projectiles are
	/// returned at once.
	/// </summary>
	private void DelayedKillNavitaAndCleanUpProjectiles()
	{
		foreach (Navita navita in PoolManager.Pools["Enemies"].GetComponentsInChildren<Navita>())
		{
				navita.DelayHandleDeath(3.5f);
		}

		foreach (Projectile projectile in PoolManager.Pools["Projectiles"].GetComponentsInChildren<Projectile>())
		{
			projectile.ReturnToPool();
		}
	}

	/// <summary>
	/// Results path: Navita die immediately, right before the popup appears.
	/// </summary>
	private void CleanUpNavitaAndProjectiles()
	{
		foreach (Navita navita in PoolManager.Pools["Enemies"].GetComponentsInChildren<Navita>())
		{
			navita.HandleDeath();
		}

		foreach (Projectile projectile in PoolManager.Pools["Projectiles"].GetComponentsInChildren<Projectile>())
		{
			projectile.ReturnToPool();
		}
	}

	/// <summary>
	/// Applied on every tween update so all path lines share matchEndPathAlpha.
	/// </summary>
	private void SetPathAlpha()
	{
		foreach (LineRenderer line in MatchManager.Instance.lineRenderers)
		{
			line.material.SetFloat("_Alpha", matchEndPathAlpha);
		}
	}

	/// <summary>
	/// Bound to OnMatchEnded. It plays the result music, updates completion data, pays nanos, logs
	/// analytics, and starts the narrative coroutine that leads to the results popup.
	/// </summary>
	void GameOver(bool playerWon)
	{
		if (!playerWon)
		{
			Match.Instance.HandleMusicEvent(MatchMusicType.MatchLose);
			currentMatchDef.matchData.numTriesBeforeCompleting++;
		}
		else
		{
			Match.Instance.HandleMusicEvent(MatchMusicType.MatchWin);
			currentMatchDef.matchData.CompletedMatchOnDifficulty(currentDifficulty);
		}

		CreatePulsarButton[] createPulsarButtons = FindObjectsOfType(typeof(CreatePulsarButton)) as CreatePulsarButton[];
		if (createPulsarButtons.Length > 0)
		{
			// Turns off the first CreatePulsarButton found, if there is one.
			createPulsarButtons[0].toggleButton.IsOn = false;
		}

		// Stops LateUpdate's timers and pings for the rest of the match.
		matchRunning = false;

		if(playerWon)
		{
			Session.Log(string.Format("Match won: {0}", currentMatchDef.defId));
		}
		else
		{
			Session.Log(string.Format("Match lost: {0}", currentMatchDef.defId));
			AnalyticsManager.Instance.UnityLogMissionFailed(currentMatchDef.defId);
		}

		Session.Log(string.Format("Match duration: {0} seconds", dataStats.ReadValue(GameStatType.MATCH_PLAYTIME)));

		
		
		TutorialManager.Instance.AbortCurrentTutorial();

		// Animate Navita stuff
		if (playerWon)
		{
			DelayedKillNavitaAndCleanUpProjectiles(); // gets rid of the rest of the Navita so you can see the stuff
			// Tweens matchEndPathAlpha from 1 to 0 over 3, with SetPathAlpha pushing each step to
			// the path materials.
			DOTween.To(() => matchEndPathAlpha, x => matchEndPathAlpha = x, 0, 3)
			.ChangeStartValue(1f)
			.OnUpdate(SetPathAlpha)
			.Play()
			.SetAutoKill();
		}

		GameManager.Instance.AllowDeviceSleep(true);

		if (TacticalStateMachine.Instance.currentStateType == TacticalStateType.None)
		{
			TacticalStateMachine.Instance.Goto(TacticalStateType.WaitForInputState);
		}

		int nanosFromCompletion = 0;

		// Read before SetCompleted below, so it reflects the state before this result was
		// recorded.
		bool firstTime = !currentMatchDef.matchData.isComplete;

		if (playerWon)
		{
			UpdateMatchStats(playerWon);
			// Match isn't completed so we need to save that
			// and award nanos accordingly
			if (currentMatchDef != null)
			{
				// A first completion pays the full nanoReward; a repeat win pays 25% truncated,
				// e.g. 150 gives (int)37.5 = 37.
				if (currentMatchDef.matchData.isComplete == false)
				{
					//if win reward is more than 0, then do match completion award like normal
					if (MatchManager.Instance.nanoReward > 0)
					{
						PlayerDataManager.Instance.AwardNanos(MatchManager.Instance.nanoReward);
						nanosFromCompletion = MatchManager.Instance.nanoReward;
					}
					currentMatchDef.matchData.SetCompleted(navitaNanosEarned, dataStats.ReadValue(GameStatType.MATCH_PLAYTIME));
				}
				else //else if the match is already completed...
				{
					//do a 25% reward to the player
					if (MatchManager.Instance.nanoReward > 0)
					{
						PlayerDataManager.Instance.AwardNanos((int)(MatchManager.Instance.nanoReward * 0.25f));
						nanosFromCompletion = (int)(MatchManager.Instance.nanoReward * 0.25f);
					}
				}
			}
		}

		// Kill nanos are paid on a loss as well as a win.
		if (navitaNanosEarned > 0)
		{
			PlayerDataManager.Instance.AwardNanos(navitaNanosEarned);
			PlayerDataManager.Instance.ModifyStat(GameStatType.NANOS_EARNED_NAVITA, navitaNanosEarned);
		}

		// Narrative and results wait in the coroutine, while the analytics and stats below run
		// right away.
		StartCoroutine(showMatchVictoryNarrative(playerWon, nanosFromCompletion, firstTime));
		AnalyticsManager.Instance.UnityLogFunnelEvent("MatchCompleted", currentMatchDef.defId);
		PlayerDataManager.Instance.UpdateStatsAfterBattle();
		AnalyticsManager.Instance.UnityLogMatchComplete(currentMatchDef, dataStats, playerWon);
		foreach (DefEdcArray defEdcArray in PlayerDataManager.Instance.GetEquippedEdcArrayDefs())
		{
			AnalyticsManager.Instance.UnityLogArrayInLoadout(defEdcArray.name.ToLower());
		}
		// QuitGame reads this to decide whether the AR narrative follows.
		lastMatchVictoryState = playerWon;
	}
	
	/// <summary>
	/// Narrative callback. With a narrative object, defId 8 plays its particle at 0 and the action
	/// at 1.5, other matches run the action at once, and the completion flag is set at 2; without
	/// an object, it is set immediately.
	/// </summary>
	private void OnShowMatchVictoryNarrativeComplete()
	{
		TweenToThisBeforeDialog[] narrative = FindObjectsOfType(typeof(TweenToThisBeforeDialog)) as TweenToThisBeforeDialog[];

		if (narrative.Length > 0)
		{
			if (currentMatchDef.defId == 8)
			{
				narrative[0].GetComponentInChildren<ParticleSystem>().Play();

				this.CallActionDelayed(DoNarrativeAction, 1.5f);
			}
			else
			{
				DoNarrativeAction();
			}

			this.CallActionDelayed(SetVictoryNarrativeComplete, 2f);
		}
		else {
			SetVictoryNarrativeComplete();
		}
	}
	
	/// <summary>
	/// Polled every frame by showMatchVictoryNarrative; the results wait until it is true.
	/// </summary>
	private bool mVictoryNarrativeComplete;
	void SetVictoryNarrativeComplete()
	{
		mVictoryNarrativeComplete = true;
	}

	/// <summary>
	/// Moves the camera to the first narrative object found, passing 0.6; defId 11 also sets the
	/// HUD pointer.
	/// </summary>
	private void TweenToNarrativeThing()
	{
		TweenToThisBeforeDialog[] narrative = FindObjectsOfType(typeof(TweenToThisBeforeDialog)) as TweenToThisBeforeDialog[];

		if (narrative.Length > 0)
		{
			narrative[0].transform.MoveCameraToTransform(0.6f);
		}
		if (currentMatchDef.defId == 11)
		{
			MatchHud hud = GameObject.FindWithTag("MatchHudCamera").GetComponent<MatchHud>();
			if (hud != null)
			{
				hud.SetEunomiaPointer();
			}
		}
	}

	/// <summary>
	/// Only defIds 8, 10 and 11 act here: 8 and 10 lift the object to y 400 over 4 and play warp
	/// effects, while 11 plays a particle and an impact sound.
	/// </summary>
	private void DoNarrativeAction()
	{
		TweenToThisBeforeDialog[] narrative = FindObjectsOfType(typeof(TweenToThisBeforeDialog)) as TweenToThisBeforeDialog[];
		// I know it's a hack, but otherwise it's hard to set up the lerp animation to the dialog, and make it only DO something, so it doesn't ALSO do it whenever someone just goes to the details popup.
		if (narrative.Length > 0)
		{
			if (currentMatchDef.defId == 10 || currentMatchDef.defId == 8) // Kytu, or Point-0
			{
				narrative[0].transform.DOMoveY(400f, 4f);
				narrative[0].GetComponentInChildren<ParticleSystem>().Play();
				SoundEffect.Play("warp_out");
			}
			else if (currentMatchDef.defId == 11) // Eunomia
			{
				narrative[0].GetComponentInChildren<ParticleSystem>().Play();
				SoundEffect.Play("edc_array_shot_8_impact");
			}
		}
	}

	/// <summary>
	/// Undoes DoNarrativeAction: stops tweens, puts the object back at y 10 and stops its
	/// particles, so each match starts from the same pose.
	/// </summary>
	private void ResetNarrative()
	{
		TweenToThisBeforeDialog[] narrative = FindObjectsOfType(typeof(TweenToThisBeforeDialog)) as TweenToThisBeforeDialog[];
		// I know it's a hack, but otherwise it's hard to set up the lerp animation to the dialog, and make it only DO something, so it doesn't ALSO do it whenever someone just goes to the details popup.
		if (narrative.Length > 0)
		{
			narrative[0].transform.DOKill();
			narrative[0].transform.SetPositionY(10f);
			narrative[0].GetComponentInChildren<ParticleSystem>().Stop();
		}
	}

	/// <summary>
	/// Input stays off from the end of the match until the popup. It waits 4 after a win or 3 after
	/// a loss in scaled time; on a win it shows the narrative block and polls the completion flag
	/// before showing the results.
	/// </summary>
	private IEnumerator showMatchVictoryNarrative(bool playerWon, int completedMatchNanosRewarded, bool firstTime)
	{
		if (Constants.ALWAYS_SHOW_AFTER_MATCH_NARRATIVE)
		{
			// The constant forces the narrative to be treated as first-time on every completion.
			firstTime = true;
		}
		InputManager.Instance.SetInputActive(false);

		if (playerWon)
		{
			yield return new WaitForSeconds(4f);
		}
		else
		{
			yield return new WaitForSeconds(3);
		}

		if (playerWon)
		{
			TweenToNarrativeThing();
			mVictoryNarrativeComplete = false;
			NarrativeManager.ShowBlock(currentMatchDef.matchData.missionDefId, currentMatchDef.missionSubNumber, NarrativeTriggerType.OnComplete, NarrativeDismissType.Timed, OnShowMatchVictoryNarrativeComplete, firstTime);
		}
		else
		{
			mVictoryNarrativeComplete = true;
		}

		while (!mVictoryNarrativeComplete)
		{
			yield return null;
		}

		InputManager.Instance.SetInputActive(true);

		ShowMatchResultsPopup(playerWon, completedMatchNanosRewarded);
	}

	public static bool MatchRunning()
	{
		// HasPrivateInstance is checked before Match.Instance is touched, so the query returns
		// false when no Match exists.
		if (Singleton<Match>.HasPrivateInstance() && Match.Instance.matchRunning)
		{
			return true;
		}

		return false;
	}

	//difficulty multiplier
	public static int currentDifficulty = 1;

    //difficulty percent gained from linear growth constant and the current difficulty level
	public static float GetDifficultyMultipler()
	{
		// Level 1 gives 0, so no bonus; level 4 gives (4 − 1) × 0.3 = 0.9.
		return (currentDifficulty-1) * DIFFICULTY_REWARD_INCREASE;
	}

	private void ShowMatchResultsPopup(bool playerWon, int completedMatchNanosRewarded)
	{
		popupData = new PopupDataGameOver(playerWon);


		//title
		popupData.resultText = playerWon ? Localization.Get("PopupGameOverYouWon") : Localization.Get("PopupGameOverYouLost");

		//total navita kills
		popupData.navitaKilledText = Localization.Get("PopupGameOverNavitaKilled").Replace("[number]", Match.Instance.dataStats.ReadValue(GameStatType.NAVITA_KILLED) + string.Empty);
		
		//time
		popupData.completionTimeText = Localization.Get("PopupGameOverPlaytime").Replace("[time]", Helpers.FormatTimeMinutesAndSeconds(Match.Instance.dataStats.ReadValue(GameStatType.MATCH_PLAYTIME)) + string.Empty);

		//match def
		popupData.matchDef = currentMatchDef;

		//ar figures
		int arAffectedNanos = (int)((Match.Instance.dataStats.ReadValue(GameStatType.NAVITA_AFFECTED_BY_RECON_ABILITIES) * NAVITA_AFFECTED_BY_RECON_ABILITIES_NANOS_MULTIPLER));
		// Recon and difficulty bonuses are paid here, after the narrative, not in GameOver.
		PlayerDataManager.Instance.AwardNanos(arAffectedNanos);
		popupData.arAffectedNanos = arAffectedNanos;

		//difficulty rewards
		//increase rate of rewards with the linear rate
		if (currentDifficulty > 1)
		{
			// Rounded up: 101 NANOS_EARNED at multiplier 0.6 gives ceil(60.6) = 61.
			int difficultyBonus = (int)Mathf.Ceil(Match.Instance.dataStats.ReadValue(GameStatType.NANOS_EARNED) * GetDifficultyMultipler());
			PlayerDataManager.Instance.AwardNanos(difficultyBonus);
			popupData.difficultyBonusNanos = difficultyBonus;
			// The multiplier shown in the popup comes from WaveManager.strengthMultiplier, not
			// GetDifficultyMultipler.
			popupData.difficultyMultiplier = WaveManager.strengthMultiplier;
		}
		
		//nanos from killing navita
		popupData.navitaKillNanos = navitaNanosEarned;
		
		//total nanos won from matchCompletion
		popupData.matchCompletionNanos = completedMatchNanosRewarded;
		
		//first completion?
		if (popupData.matchCompletionNanos < MatchManager.Instance.nanoReward)
		{
			// Full pay counts as a first completion: a repeat win paying 37 of 150 gives false,
			// and so does a loss paying 0, but when nanoReward is 0 the test 0 < 0 fails and every
			// outcome is marked first.
			popupData.firstCompletion = false;
		}
		else
		{
			popupData.firstCompletion = true;
		}

		//total nanos earned
		popupData.totalMatchNanos = Match.Instance.dataStats.ReadValue(GameStatType.NANOS_EARNED);

		// ShowMatchResults reads the popupData filled in above.
		ShowMatchResults();

		Session.Log(string.Format("Match nanos earned: {0}", dataStats.ReadValue(GameStatType.NANOS_EARNED)));
		
		Session.Log(string.Format("Nanos: {0}", PlayerDataManager.Instance.curNanos));
	}

	private void ShowMatchResults()
	{
		// Existing comment explains why; this is the immediate-death path.
		CleanUpNavitaAndProjectiles(); // So Navita dont blink when game over screen pops up
		PopupManager.Instance.ShowPopupOnStack<PopupGameOver>(popupData, true, 0.9f);
		// The array-unlock, progression and story popups follow only on a win of a match that was
		// not complete at StartMatch.
		if (!mPreviouslyCompleted && popupData.playerWon)
		{
			if (currentMatchDef.edcArrayDefIdToUnlock > 0)
			{
				PopupDataArrayUnlocked arrayData = new PopupDataArrayUnlocked(DefDataManager.Instance.GetEdcArrayDef(currentMatchDef.edcArrayDefIdToUnlock));
				PopupManager.Instance.ShowPopupOnStack<PopupArrayUnlocked>(arrayData, true, 0.9f);
			}
			currentMatchDef.matchData.ProcessArProgression();
            
            int matchDefId = currentMatchDef.defId;
            // The story popup is stacked only when a localization key exists for this defId.
            if(Localization.Exists("StoryInfoPopupTitle_M" + matchDefId))
            {
                PopupDataStoryInfo storyInfoData = new PopupDataStoryInfo("StoryInfoPopupTitle_M" + matchDefId, "StoryInfoPopupDesc_M" + matchDefId, "story_banner_" + matchDefId);
                PopupManager.Instance.ShowPopupOnStack<PopupStoryInfo>(storyInfoData, true, 0.9f);
            }
		}
	}

	/// <summary>
	/// Bumps achievement-style counters after a win. Three of them also need defId above 4; the
	/// no-offensive-arrays counter has no defId condition.
	/// </summary>
	private void UpdateMatchStats(bool playerWon)
	{
		// Update stats
		if (playerWon && Match.Instance.dataStats.ReadValue(GameStatType.PULSARS_REPAIRED) <= 0 && currentMatchDef.defId > 4)
		{
			PlayerDataManager.Instance.ModifyStat(GameStatType.MISSIONS_COMPLETED_WITHOUT_REPAIRING_PULSAR, 1);
		}
		
		if (playerWon && Match.Instance.dataStats.ReadValue(GameStatType.EDC_ARRAYS_SALVAGED) <= 0 && currentMatchDef.defId > 4)
		{
			PlayerDataManager.Instance.ModifyStat(GameStatType.MISSIONS_COMPLETED_WITHOUT_SALVAGING_ARRAYS, 1);
		}

		if (playerWon && numOffensiveArraysBuilt <= 0)
		{
			PlayerDataManager.Instance.ModifyStat(GameStatType.MISSIONS_COMPLETED_NO_OFFENSIVE_ARRAYS_BUILT, 1);
		}

		if (playerWon && PlayerDataManager.Instance.numEdcArraysEquipped <= 1 && currentMatchDef.defId > 4)
		{
			PlayerDataManager.Instance.ModifyStat(GameStatType.MISSIONS_COMPLETED_MAX_ONE_ARRAY_EQUIPPED, 1);
		}
	}

	private void QuitMatch()
	{
		QuitGame(null);
	}

	private IEnumerator TickUpdateAuricEnergy()
	{
		// Re-reads the delay on every loop; a delay of 0 or less means the match gets no passive
		// income at all.
		while (MatchManager.Instance.auricIncrementDelay > 0)
		{
			yield return new WaitForSeconds(MatchManager.Instance.auricIncrementDelay);
			ModifyAuricEnergy(MatchManager.Instance.auricIncrementAmount);
			EventManager.TriggerAuricEnergyTick(MatchManager.Instance.auricIncrementAmount);
		}
	}


	/// <summary>
	/// Static and not const, so it can be changed at runtime; it is read before every wait.
	/// </summary>
	public static float TUTORIAL_CHECK_DELAY = 7.0f;
	IEnumerator CheckTutorial()
	{
		while (true)
		{
			yield return new WaitForSeconds(Match.TUTORIAL_CHECK_DELAY);
			// RunTutorial then decides whether to start or abort a tutorial.
			RunTutorial();
		}
	}

	void EnemyReachedPathEnd(int damageToDeal)
	{
		
	}

	/// <summary>
	/// Clamps only at the top and records gains as AE_EARNED and anything else, zero included, as
	/// AE_SPENT.
	/// </summary>
	public void ModifyAuricEnergy(int delta)
	{
		curAuricEnergy += delta;
		if (curAuricEnergy > maxAuricEnergy)
		{
			curAuricEnergy = maxAuricEnergy;
		}

		// Record the stats
		if (delta > 0)
		{
			if (delta != MatchEffects.INFINITY) // don't record our cheat mode. 
			{
				PlayerDataManager.Instance.ModifyStat(GameStatType.AE_EARNED, delta);
			}
		}
		else
		{
			PlayerDataManager.Instance.ModifyStat(GameStatType.AE_SPENT, -delta);
		}
		
		// The event reports the requested delta, not the applied change: 90 of 100 plus 25 ends at
		// 100 but still reports 25.
		TriggerAuricEnergyModified(delta, curAuricEnergy, maxAuricEnergy);
	}

	/// <summary>
	/// Clamps only at maxSupply; the event again reports the requested delta.
	/// </summary>
	public void ModifySupply(int delta)
	{
		curSupply += delta;
		if (curSupply > maxSupply)
		{
			curSupply = maxSupply;
		}

		TriggerSupplyModified(delta, curSupply, maxSupply);
	}

	/// <summary>
	/// A cost equal to the current energy is allowed; on failure the not-enough notice fires and
	/// energy is unchanged.
	/// </summary>
	public bool SpendAuricEnergy(int cost)
	{
		if (cost > curAuricEnergy)
		{
			MatchHud.TriggerNotEnoughAuric();
			return false;
		}

		ModifyAuricEnergy(-cost);
		return true;
	}

	/// <summary>
	/// Same test and notice as SpendAuricEnergy, without spending.
	/// </summary>
	public bool EnoughAuricEnergy(int cost)
	{
		if (cost > curAuricEnergy)
		{
			MatchHud.TriggerNotEnoughAuric();
			return false;
		}
		return true;
	}

	void OnDestroy()
	{
		// Stops the cached coroutines when the object is destroyed.
		StopAllCachedCoroutines();
	}

	// Cheats!

	public Pulsar SelectedPulsar;
	public Grid SelectedGrid;
	public EdcArray SelectedEdcArray;

	public bool showDamageNumbers = false;
	public bool showInvisibleNavita = false;
	public bool showWaveTimeline = false;
	private WaveTimeline waveTimeline;
	public bool bInvincibleNavita = false;

	/// <summary>
	/// Flips the shared flag and pushes it to every pooled Navita.
	/// </summary>
	public void ToggleVisibleNavita()
	{
		Match.Instance.showInvisibleNavita = !Match.Instance.showInvisibleNavita;
		foreach (Navita navita in PoolManager.NavitaPool.Values)
		{
			navita.SetVisible(showInvisibleNavita);
		}
	}

	/// <summary>
	/// Returns a list with zero or one Navita. When the Enemies pool returns null, the over-spawn
	/// multiplier compounds and a reminder message is shown.
	/// </summary>
	public List<Navita> SpawnNavitaAtLocation(int defId, int rankId, Vector3 position)
	{
		DefNavita navitaDef = DefDataManager.Instance.GetNavitaDef(defId);
		List<Navita> createdNavita = new List<Navita>();
		GameObject navitaObject = PoolManager.Pools["Enemies"].Spawn(navitaDef.prefab, position, Quaternion.identity);
		if (navitaObject == null)
		{
			navitaOverSpawnMultiplier *= OVERSPAWN_COMPOUND_FACTOR;
			EventManager.TriggerShowReminderMessage(Localization.Get("LeecherPowerIncreasing"));
			return createdNavita;
		}

		Navita navita = navitaObject.GetComponent<Navita>();
		
		navita.currentRank = rankId;

		createdNavita.Add(navita);
		return createdNavita;
	}

	private void SpawnNavitaPing()
	{
		// Pings go only to Navita that are in view, not yet visible and alive.
		List<Navita> navitaShareingTheScreen = GetNavitaInViewport();

		// filter out the undesireables
		navitaShareingTheScreen.RemoveAll(x => x.IsVisible() || x.IsDead());

		if (navitaShareingTheScreen.Count > 0)
		{
			// Integer Random.Range excludes its upper bound, so every index is valid.
			Navita navitaToPing = navitaShareingTheScreen[Random.Range(0, navitaShareingTheScreen.Count)];

			// Ring reuse: with 20 slots, the 21st ping takes slot 0 over wherever it was.
			NavitaPing ping = mNavitaPingPool[mNextNavitaPingPoolIndex];
			ping.gameObject.SetActive(true);
			ping.followSprite.target = navitaToPing.transform;
			ping.Reset();
			mNextNavitaPingPoolIndex++;
			if (mNextNavitaPingPoolIndex >= NAVITA_PING_POOL_SIZE)
			{
				mNextNavitaPingPoolIndex = 0;
			}
		}
	}

	public bool IsVisibleNavitaCloseToPosition(Vector3 position, float distance)
	{
		foreach (Navita navita in PoolManager.Pools["Enemies"].GetComponentsInChildren<Navita>())
		{
			// Needs the Navita to be alive, visible and within distance of the position.
			if (navita.IsAlive() && navita.IsVisible() && Vector3.Distance(navita.transform.position, position) <= distance) return true;
		}

		return false;
	}

	public bool AnyNavitaVisibleAndWithinARRange()
	{
		foreach (Navita navita in PoolManager.Pools["Enemies"].GetComponentsInChildren<Navita>())
		{
			Vector3 viewPos = Camera.main.WorldToViewportPoint(navita.transform.position);
			// In view means viewport x and y within 0..1 and z ≥ 0 (in front of the camera); the
			// Navita must also be visible and within AR_CULL_RANGE of Camera.main.
			if (viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1 && viewPos.z >= 0 && navita.IsVisible() && Vector3.Distance(navita.transform.position, Camera.main.transform.position) <= GameManager.AR_CULL_RANGE) return true;
		}

		return false;
	}

	/// <summary>
	/// Uses only Navita already in the Enemies pool and returns an empty list when the pool manager
	/// or Enemies pool is absent.
	/// </summary>
	public List<Navita> GetNavitaInViewport()
	{
		// Done on preexisting navita list to simulate vision
		if (!PoolManager.PoolExists || !PoolManager.Pools.ContainsKey("Enemies"))
		{
			return new List<Navita>();
		}
		List<Navita> originalList = new List<Navita>();
		originalList.AddRange(PoolManager.Pools["Enemies"].GetComponentsInChildren<Navita>());
		List<Navita> returnList = new List<Navita>();

		foreach (Navita navita in originalList)
		{
			Vector3 viewPos = Camera.main.WorldToViewportPoint(navita.transform.position);
			if (viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1 && viewPos.z >= 0)
			{
				returnList.Add(navita);
			}
		}

		return returnList;
	}

	/// <summary>
	/// Like GetNavitaInViewport but keeps only visible Navita; it expects the Enemies pool to
	/// exist.
	/// </summary>
	public List<Navita> GetVisibleNavita()
	{
		List<Navita> originalList = new List<Navita>();

		originalList.AddRange(PoolManager.Pools["Enemies"].GetComponentsInChildren<Navita>());

		List<Navita> returnList = new List<Navita>();

		foreach (Navita navita in originalList)
		{
			Vector3 viewPos = Camera.main.WorldToViewportPoint(navita.transform.position);
			if (viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1 && viewPos.z >= 0 && navita.IsVisible())
			{
				returnList.Add(navita);
			}
		}

		return returnList;
	}

	/// <summary>
	/// Leaves timeScale at 1 and sets spedUpModifier to 15; LateUpdate ends the speed-up once
	/// spedUpNavita passes the percent, and pings are held until then.
	/// </summary>
	private void SpeedUpUntilPathPercentage(float percent)
	{
		Time.timeScale = 1f;
		spedUpModifier = 15f;
		spedUp = true;
		spedUpThreshold = percent;
	}

	/// <summary>
	/// Restores every speed-up field and clears spedUpNavita.
	/// </summary>
	public void EndSpeedUp()
	{
		Time.timeScale = 1f;
		spedUpModifier = 1f;
		spedUp = false;
		spedUpThreshold = 0;
		spedUpNavita = null;
	}

	public int numReconAbilitiesUsed = 0;
	/// <summary>
	/// Builds an x–z box around visible Navita within AR_CULL_RANGE: Navita at x 3 and 9 and z −2
	/// and 5 give x 3..9 and z −2..5.
	/// </summary>
	public void StartFlashbangBarrage(int numFlashbangs)
	{
		float maxX = float.NegativeInfinity;
		float minX = float.PositiveInfinity;
		float maxZ = float.NegativeInfinity;
		float minZ = float.PositiveInfinity;
		List<Navita> visibleNavita = GetVisibleNavita();

		if (visibleNavita.Count > 0)
		{
			foreach (Navita navita in visibleNavita)
			{
				if (Vector3.Distance(navita.transform.position, Camera.main.transform.position) <= GameManager.AR_CULL_RANGE)
				{
					maxX = Mathf.Max(maxX, navita.transform.position.x);
					minX = Mathf.Min(minX, navita.transform.position.x);
					maxZ = Mathf.Max(maxZ, navita.transform.position.z);
					minZ = Mathf.Min(minZ, navita.transform.position.z);
				}
			}
			// The bounds start at ±infinity, so minX > maxX means no Navita was in range and
			// nothing is fired.
			if (minX > maxX)
			{
				return;
			}

			FlashbangBarrageData fbd = new FlashbangBarrageData();
			fbd.numFlashbangs = numFlashbangs;
			fbd.maxX = maxX;
			fbd.minX = minX;
			fbd.maxZ = maxZ;
			fbd.minZ = minZ;
			// Started by name with the data as its single argument.
			StartCoroutine("FlashbangBarrage", fbd);
			SoundEffect.Play("ar_ability_2");
		}
	}

	private IEnumerator FlashbangBarrage(FlashbangBarrageData fbd)
	{
		// Each flashbang waits 0.1–0.3 s of scaled time; a count of 0 fires nothing.
		for (int i = 0; i < fbd.numFlashbangs; i++)
		{
			yield return new WaitForSeconds(Random.Range(0.1f,0.3f));
			InstantiateFlashbang(fbd.maxX, fbd.minX, fbd.maxZ, fbd.minZ);
		}

		yield return null;
	}

	public GameObject strikeMissilePrefab;
	public GameObject laserPrefab;
	public GameObject flashbangPrefab;

	/// <summary>
	/// Spawns at (0, 100, 0) and aims at a random point inside the box at ground height.
	/// </summary>
	private void InstantiateFlashbang(float maxX, float minX, float maxZ, float minZ)
	{
		Vector3 startPos = Vector3.zero;
		startPos.y = 100;

		GameObject go = PoolManager.Pools["Projectiles"].Spawn(flashbangPrefab, startPos, Quaternion.identity);
		Projectile projectile = go.GetComponent<Projectile>();
		projectile.targetMode = Projectile.TargetMode.navita;

		projectile.endPos = Vector3.zero;
		projectile.endPos.x = Random.Range(maxX, minX);
		projectile.endPos.z = Random.Range(maxZ, minZ);

		projectile.impactSoundEffectString = "ar_ability_2_impact";
		projectile.slow.time = 20;
	}


	// Laser
	public Material laserLineRendererMaterial = null;
	public static Vector3 FAR_POSITION = new Vector3(10000f, 10000f, 10000f);

	public void FireLaser(MatchActor hitActor)
	{
		// Starts pointing straight down and tilts up to 5° on x and z so shots scatter around the
		// target.
		Vector3 initialRotation = new Vector3(-90, 0, 0);
		float weaponMissRange = 5;
		initialRotation.x += Random.Range(-weaponMissRange, weaponMissRange);
		initialRotation.z += Random.Range(-weaponMissRange, weaponMissRange);
		PoolManager.Pools["Projectiles"].Spawn(laserPrefab, hitActor.transform.position, Quaternion.Euler(initialRotation));
		SoundEffect.Play("ar_ability_1");
	}


	/// <summary>
	/// One missile fires now, and StrikeMissileEffect adds three more.
	/// </summary>
	public void StrikeMissileBarrage(MatchActor hitActor)
	{
		Singleton<Match>.Instance.InstantiateStrikeMissle(hitActor.transform, RECON_ABILITY_THREE_DAMAGE);
		StartCoroutine("StrikeMissileEffect", hitActor.transform);
	}

	private void InstantiateStrikeMissle(Transform target, int damage)
	{
		Vector3 startPos = Vector3.zero;
		startPos.y = 100;

		SoundEffect.Play("ar_ability_3");
		GameObject go = PoolManager.Pools["Projectiles"].Spawn(strikeMissilePrefab, startPos, Quaternion.identity);
		Projectile projectile = go.GetComponent<Projectile>();
		projectile.targetMode = Projectile.TargetMode.navita;
		projectile.damage = damage;

		projectile.endPos = target.position;

		// Only zero-damage missiles scatter, by up to 7 on x and z.
		if(projectile.damage == 0)
		{
			projectile.endPos.x += Random.Range(-7f, 7f);
			projectile.endPos.z += Random.Range(-7f, 7f);

		}
	}

	/// <summary>
	/// The three follow-ups land 2, 3.3 and 3.8 after the first.
	/// </summary>
	private IEnumerator StrikeMissileEffect(Transform target)
	{
		yield return new WaitForSeconds(2f);
		InstantiateStrikeMissle(target, RECON_ABILITY_THREE_DAMAGE);
		yield return new WaitForSeconds(1.3f);
		InstantiateStrikeMissle(target, RECON_ABILITY_THREE_DAMAGE);
		yield return new WaitForSeconds(0.5f);
		InstantiateStrikeMissle(target, RECON_ABILITY_THREE_DAMAGE);
		yield return null;
	}

	/// <summary>
	/// Builds "name - count, " for each Navita definition, trailing separator included, then
	/// removes every "Detected" from the whole string: "A - 2, B - 0, ".
	/// </summary>
	public string NavitaTypesAliveString()
	{
		string navitaTypeAlive = string.Empty;
		List<DefNavita> navitaDefs = DefDataManager.Instance.GetNavitaDefs();
		
		foreach (DefNavita defNavita in navitaDefs)
		{
			navitaTypeAlive += string.Format("{0} - {1}, ", defNavita.name, GetNumNavitaAlive(defNavita.defId));
		}

		navitaTypeAlive = navitaTypeAlive.Replace("Detected", string.Empty);
		return navitaTypeAlive;
	}

	public int GetNumNavitaAlive(int defId)
	{
		int numAlive = 0;

		// Counts the living Navita in the pool whose defId matches.
		foreach (Navita navita in PoolManager.NavitaPool.Values)
		{
			if (navita.IsAlive() && navita.defId == defId)
			{
				numAlive++;
			}
		}

		return numAlive;
	}
	/// <summary>
	/// Tween target for the end-of-match path fade.
	/// </summary>
	private float matchEndPathAlpha;

	#region counter attack

	public void ShowNavitaCounterAttack(NavitaPortal portal)
	{
		// The camera shakes only when the portal is on screen, but the reminder message always
		// shows.
		Vector3 viewPos = Camera.main.WorldToViewportPoint(portal.transform.position);
		if (viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1 && viewPos.z >= 0)
		{
			Camera.main.DOShakeRotation(1.5f, 1, 10, 90);
		}
		EventManager.TriggerShowReminderMessage(Localization.Get("NavitaCounterAttack"));
	}
	#endregion

	#region static trigger callbacks

	/// <summary>
	/// Each trigger invokes its event only when it has subscribers.
	/// </summary>
	public static void TriggerMatchStarted()
	{
		if (OnMatchStarted != null)
		{
			OnMatchStarted();
		}
	}

	public static void TriggerMatchEnded(bool playerWon)
	{
		if (OnMatchEnded != null)
		{
			OnMatchEnded(playerWon);
		}
	}

	public static void TriggerMatchPaused()
	{
		if (OnMatchPaused != null)
		{
			OnMatchPaused();
		}
	}

	public static void TriggerMatchUnpaused()
	{
		if (OnMatchUnpaused != null)
		{
			OnMatchUnpaused();
		}
	}

	public static void TriggerPlayerHpModified(int delta, int curHp, int maxHp)
	{
		if (OnPlayerHpModified != null)
		{
			OnPlayerHpModified(delta, curHp, maxHp);
		}
	}

	public static void TriggerAuricEnergyModified(int delta, int curAuricEnergy, int maxAuricEnergy)
	{
		if (OnAuricEnergyModified != null)
		{
			OnAuricEnergyModified(delta, curAuricEnergy, maxAuricEnergy);
		}
	}

	public static void TriggerSupplyModified(int delta, int curSupply, int maxSupply)
	{
		if (OnSupplyModified != null)
		{
			OnSupplyModified(delta, curSupply, maxSupply);
		}
	}

	/// <summary>
	/// Instance method, unlike the other triggers.
	/// </summary>
	public void TriggerUpdateEdcArrayDetailsPanel()
	{
		if (OnUpdateEdcArrayDetailsPanel != null)
		{
			OnUpdateEdcArrayDetailsPanel();
		}
	}

	#endregion

	/// <summary>
	/// Set by LoadMatch; SetupMap reads its corners.
	/// </summary>
	public CameraRegion cameraRegion;

	/// <summary>
	/// StartMatch zeroes it, and UpdateMatchStats reads it after a win.
	/// </summary>
	public int numOffensiveArraysBuilt = 0;

	/// <summary>
	/// Destroyed by CleanupMatch when set.
	/// </summary>
	public GameObject commandCenter;

	private bool lastMatchVictoryState = false;

	/// <summary>
	/// StartMatch resets it to false.
	/// </summary>
	public bool inArRange = false;

	/// <summary>
	/// Parent of the ping pool; Initialize needs it set before it runs.
	/// </summary>
	public GameObject navitaPingParent;
}

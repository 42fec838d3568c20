/*
 * Creates the game's HUDs from prefabs under one shared "Huds" parent, caches each HUD's tk2d
 * camera by looking up its tag, and switches those cameras on and off as the game mode or match
 * view mode changes. TriggerSwitchGameMode first lets the instance adjust the existing cameras,
 * then raises the static event, and on Match builds the match HUD. Each Create method builds its
 * HUD once, because the cached camera guards it. The operations HUD must exist before the match
 * HUD is created or a match mode switch happens, since those paths use its camera without a null
 * check.
 */
using UnityEngine;

public class GameManager : PersistentSingleton<GameManager> {
	public GameObject operationsHudPrefab;
	public GameObject matchHudPrefab;
	public GameObject arHudPrefab;
	public GameObject areaSelectHudPrefab;
	public GameObject[] commandCenterBuildPrefabs;
	public GameObject[] commandCenterBuildOperationsPrefabs;
	public GameObject[] operationsMissionPrefabs;

	private tk2dCamera mOperationsHudCamera;
	private tk2dCamera mAreaSelectHudCamera;
	private tk2dCamera mMatchHudCamera;
	private tk2dCamera mARHudCamera;
	GameObject mHudsGameObject;
	AreaSelectHud areaSelectHud;

	public delegate void SwitchGameMode(GameModeType newMode);
	public static event SwitchGameMode OnSwitchGameMode;
	/// <summary>
	/// Order matters: GameModeChanged only changes cameras once the match HUD exists, so the first
	/// switch to Match does nothing there, and CreateMatchHud then builds the HUD.
	/// </summary>
	public static void TriggerSwitchGameMode(GameModeType newMode) {
		Instance.GameModeChanged(newMode);
	
		if (OnSwitchGameMode != null) {
			OnSwitchGameMode(newMode);
		}
	
		//If we are in match mode, create the match hud.
		if (newMode == GameModeType.Match) {
			Instance.CreateMatchHud();
		}
	}

	public static float AR_RANGE = 300f;
	public static float AR_CULL_RANGE = 500f;

	public override void Awake() {
		// create our huds object parent
		mHudsGameObject = new GameObject("Huds");
		// Every HUD made by InstantiateAsChild is moved to this position, so all HUDs sit together
		// at (10000, 10000, 10000).
		mHudsGameObject.transform.position = new Vector3(10000f, 10000f, 10000f);
		
		LocateObjects();
	}
	
	public void ShowOperationsHud() {
		if (mOperationsHudCamera != null) {
			mOperationsHudCamera.gameObject.SetActive(true);
		}
	}
	
	public void HideOperationsHud() {
		if (mOperationsHudCamera != null) {
			mOperationsHudCamera.gameObject.SetActive(false);
		}
	}
	
	public void CreateOperationsHud() {
		if (mOperationsHudCamera == null) {
			InstantiateAsChild(operationsHudPrefab, mHudsGameObject.transform);
			// FindWithTag only finds an active object, so the prefab must contain an active camera
			// tagged this way, or GetComponent throws here.
			mOperationsHudCamera = GameObject.FindWithTag("OperationsHudCamera").GetComponent<tk2dCamera>();
		}
	}

	public AreaSelectHud GetAreaSelectHud() {
		return areaSelectHud;
	}

	public void ShowAreaSelectHud() {
		if (mAreaSelectHudCamera != null) {
			mAreaSelectHudCamera.gameObject.SetActive(true);
		}
	}

	public void HideAreaSelectHud() {
		if (mAreaSelectHudCamera != null) {
			mAreaSelectHudCamera.gameObject.SetActive(false);
		}
	}

	public void CreateAreaSelectHud() {
		if (mAreaSelectHudCamera == null) {
			GameObject instance = InstantiateAsChild(areaSelectHudPrefab, mHudsGameObject.transform);
			// The component is read from the new instance itself, and GetAreaSelectHud returns
			// null until this method has run.
			areaSelectHud = instance.GetComponent<AreaSelectHud>();
			mAreaSelectHudCamera = GameObject.FindWithTag("AreaSelectHudCamera").GetComponent<tk2dCamera>();
		}
	}

	public void CreateUnitHudPanel(){
		UnitHudPanel hudPanel = UnityEngine.GameObject.FindObjectOfType(typeof(UnitHudPanel)) as UnitHudPanel;
		if(hudPanel==null){
			// Creates the panel only when none exists in the scene, so repeated calls leave a
			// single panel.
			UnityEngine.Object.Instantiate(Resources.Load("UnitHudPanel") as GameObject);
		}
	}
	
	public void CreateMatchHud() {
		// Needs CreateOperationsHud to have run first, because this camera is used without a null
		// check.
		mOperationsHudCamera.gameObject.SetActive(false);
		if (mMatchHudCamera == null) {
			InstantiateAsChild(matchHudPrefab, mHudsGameObject.transform);
			InstantiateAsChild(arHudPrefab, mHudsGameObject.transform);
			mMatchHudCamera = GameObject.FindWithTag("MatchHudCamera").GetComponent<tk2dCamera>();
			mARHudCamera = GameObject.FindWithTag("ARHudCamera").GetComponent<tk2dCamera>();
		}
		// The AR HUD always starts hidden on each call, and MatchViewModeSwitched shows it later.
		mARHudCamera.gameObject.SetActive(false);
	}
	
	private GameObject InstantiateAsChild(GameObject prefab, Transform parent) {
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = parent;
		// Once parented, the child is moved to the parent's world position, so its local offset
		// becomes zero.
		go.transform.position = parent.transform.position;
		return go;
	}
	
	private void LocateObjects() {
	}

	private void OnEnable() {
		EventManager.OnMatchSwitchViewMode += MatchViewModeSwitched;
	}
	
	private void OnDisable() {
		EventManager.OnMatchSwitchViewMode -= MatchViewModeSwitched;
	}

	/// <summary>
	/// Runs through the EventManager subscription made in OnEnable, and needs CreateMatchHud to
	/// have set both match cameras first.
	/// </summary>
	private void MatchViewModeSwitched(ViewModeType newMode) {
		switch(newMode) {
		case ViewModeType.Map:
			mMatchHudCamera.gameObject.SetActive(true);
			mARHudCamera.gameObject.SetActive(false);
		break;
		case ViewModeType.AR:
			mMatchHudCamera.gameObject.SetActive(false);
			mARHudCamera.gameObject.SetActive(true);
			// show the ar hud ships..
			mARHudCamera.GetComponentInChildren<ARHud>().EnterAr();
		break;
		}
	}

	private void GameModeChanged(GameModeType newMode) {
		// Until the match HUD exists, mode changes leave all cameras alone.
		if (mMatchHudCamera != null) {
			switch (newMode) {
			//The player is in operations mode
			case GameModeType.Operations:
				mOperationsHudCamera.gameObject.SetActive(true);
				mMatchHudCamera.gameObject.SetActive(false);
				// Leaving a match hides both match cameras, whichever view mode was active.
				mARHudCamera.gameObject.SetActive(false);
				break;
			//The player is in match mode
			case GameModeType.Match:
				mOperationsHudCamera.gameObject.SetActive(false);
				mMatchHudCamera.gameObject.SetActive(true);
				break;
			}
		}
	}

	public void AllowDeviceSleep(bool allow){
		if(allow){
			// True hands the screen timeout back to the OS setting, and false keeps the screen
			// awake.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		} else {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}
}

/*
 * Builds and tears down the visual for one mission on the operations map, and runs the first-time
 * operations intro. Show replaces any existing visual with a fresh instance, either a command
 * center build stage or the prefab picked by mission def id; Hide destroys it, except for mission
 * 7, which keeps or gains one. The intro runs as a chain of callbacks: OperationsIntroStart hides
 * parts of the visual and the first match button, narrative blocks and tweens follow, and
 * OperationsIntroEnd restores input and sets the intro flag. The intro reads mMissionVisual, so
 * Show must have run first.
 */
using UnityEngine;
using DG.Tweening;

public class OperationsMission : MonoBehaviour
{
	public int missionNumber;
	public bool isUnlocked;
	public bool isCompleted;
	
	public GameObject pointZeroPulsarPrefab;
	public GameObject ecosPrefab;
	public GameObject commandCenterPrefab;
	
	private Color defaultColor = Color.black;
	
	private GameObject mMissionVisual;
	private Collider mCollider;
	
	public GameObject missionDecoration;
	
	private GameObject mTurnOnAfter;
	
	private Vector3 missionDecorationScale;
	
	public DefMission missionDef
	{
		get
		{
			return Singleton<DefDataManager>.Instance.GetMissionDef(missionNumber);
		}
	}

	void Awake()
	{
		mCollider = GetComponent<Collider>();
	}
	
	public void Show()
	{
		
		if (mMissionVisual != null)
		{
			Destroy(mMissionVisual.gameObject);
			mMissionVisual = null;
		}
		
		Vector3 clonePos = transform.position;
		
		// Non-command-center visuals are spawned 3 units above the mission.
		clonePos.y += 3;

		if (missionDef.missionType == (int)MissionType.CommandCenter) {
			//special case for CC
			int index = Singleton<PlayerDataManager>.Instance.highestUnlockedMatchData.matchDefId - 1;
			int newIndex = index;
			if (index > 3) { newIndex = 3; }
			if (index > 4) { newIndex = 4; }
			if (index > 7) { newIndex = 5; }
			
			mMissionVisual = (transform.InstantiateAtLocation(Singleton<GameManager>.Instance.commandCenterBuildOperationsPrefabs[newIndex]));
			mMissionVisual.GetComponentInChildren<PingPongMover>().enabled = false;
			// The command center visual goes to world origin at unit scale, not to clonePos, with
			// its PingPongMover disabled during the move and enabled again after.
			mMissionVisual.transform.position = Vector3.zero;
			mMissionVisual.transform.localScale = Vector3.one;
			mMissionVisual.GetComponentInChildren<PingPongMover>().enabled = true;
		} else {
			// Prefabs are indexed by def id minus one, so def id 1 uses element 0.
			mMissionVisual = (GameObject.Instantiate(
				Singleton<GameManager>.Instance.operationsMissionPrefabs[missionDef.defId - 1],
				clonePos,
				Quaternion.identity)) as GameObject;
		}
		
		mMissionVisual.transform.parent = transform;
		
		
		if (missionDecoration != null) {
			missionDecoration.SetActive(true);
		}
		
		if (mCollider) mCollider.enabled = true;
	}
	
	public void OperationsIntroStart() {
		Singleton<InputManager>.Instance.SetInputActive(false);
		tk2dUIManager.Instance.InputEnabled = true;
		transform.MoveCameraToTransform(0.3f);
		// The decoration's scale is stored before it is zeroed so FadeIn can tween it back.
		missionDecorationScale = mMissionVisual.GetComponentInChildren<MissionDecoration>().transform.localScale;
		mMissionVisual.GetComponentInChildren<MissionDecoration>().transform.localScale = Vector3.zero;
		mMissionVisual.GetComponentInChildren<Renderer>().material.SetFloat("_Alpha", 0f);
		
		mTurnOnAfter = mMissionVisual.GetComponentInChildren<Locater>().gameObject;
		mTurnOnAfter.SetActive(false);
		
		// The first match button is hidden at zero scale until OperationsIntroEnd scales it back.
		Singleton<Operations>.Instance.matches[0].GetComponentInChildren<OperationsMatch>().matchSelectButton.transform.localScale = Vector3.zero;
		
		this.CallActionDelayed(OperationsIntro, 1f);
	}
	
	private void OperationsIntro() {
		NarrativeManager.ShowBlock("OperationsIntro", NarrativeDismissType.Timed, FadeIn);
	}

	private void FadeIn() {
		SoundEffect.Play("edc_array_build_complete");
		Material mat = mMissionVisual.GetComponentInChildren<Renderer>().material;
		// Alpha fades from 0 to 1 over 0.75 s after 0.2 s; the decoration grows from 1.2 s, and
		// its completion continues the chain.
		mat.DOFloat(1f, "_Alpha", .75f).SetDelay(.2f);
		
		Transform miniZtarTransform = mMissionVisual.GetComponentInChildren<MissionDecoration>().transform;
		miniZtarTransform.DOScale(missionDecorationScale, .75f).ChangeStartValue(Vector3.zero).SetAutoKill(true).Play().SetDelay(1.2f).OnComplete(OperationsAfterLines);
	}
	
	private void TurnOnAfter() {
		if (mTurnOnAfter != null) {
			mTurnOnAfter.SetActive(true);
		}
	}
	
	private void OperationsAfterLines() {
		NarrativeManager.ShowBlock("OperationsIntroAfter", NarrativeDismissType.Timed, OperationsIntroEnd);
		TurnOnAfter();
	}
	
	private void OperationsIntroEnd() {
		MatchSelectButton matchButton = Singleton<Operations>.Instance.matches[0].GetComponentInChildren<OperationsMatch>().matchSelectButton;
		
		matchButton.gameObject.transform.DOScale(Vector3.one, .75f).ChangeStartValue(Vector3.zero).SetAutoKill(true).Play();
		
		
		Singleton<PlayerDataManager>.Instance.SetFlag (FlagType.OPERATIONS_INTRO);
		Singleton<InputManager>.Instance.SetInputActive(true);
	}
	
	public void Hide()
	{
		if (mMissionVisual) {
			// Mission 7 keeps its visual when hidden.
			if (missionNumber != 7) {
				Destroy(mMissionVisual);
			}
		} else {
			if (missionNumber == 7) {
			
				Vector3 clonePos = transform.position;
				clonePos.y += 3;
				// Unlike in Show, this visual is not parented under the mission.
				mMissionVisual = (GameObject.Instantiate(Singleton<GameManager>.Instance.operationsMissionPrefabs[missionDef.defId - 1],
				                                         clonePos,
				                                         Quaternion.identity)) as GameObject;
			}
		}
		
		if (mCollider) mCollider.enabled = false;
        
        if (missionDecoration != null) {
			missionDecoration.SetActive(false);
		}
		
	}

	void OnDestroy() {
		// The decoration and the visual are destroyed explicitly along with the mission.
		GameObject.Destroy(missionDecoration);
		GameObject.Destroy(mMissionVisual);
	}
	
	public void ShowCompleted()
	{
    }
    
    public void ShowUnlocked()
	{
		if (defaultColor != Color.black) {
		}
	}
}

/*
 * A scene marker for one match on the operations map: it holds unlock and completion state that
 * Operations fills in, and each Show, Hide or colour change records the new state and asks its
 * select button, if one is assigned, to refresh its UI.
 */
using UnityEngine;



public class OperationsMatch : MonoBehaviour {
	
	public int matchNumber;
	public bool isCompleted;
	public bool isUnlocked;
	
	private Renderer mRenderer;
	private Collider mCollider;
	
	public MatchSelectButton matchSelectButton;
	public bool visible;
	public Color color = Color.white;
	
	/// <summary>
	/// Looked up on every access from matchNumber, so it follows any change to the number.
	/// </summary>
	public DefMatch matchDef {
		get {
			return Singleton<DefDataManager>.Instance.GetMatchDef(matchNumber);
		}
	}

	public void Show() {
		visible = true;
		
		UpdateMatchSelectButton();
	}
	
	public void Hide() {
		visible = false;
		
		UpdateMatchSelectButton();
	}
	
	public void ShowCompleted() {
		color = MatchColors.SelectMatchButtonCompleted;
		
		UpdateMatchSelectButton();
	}
	
	public void ShowUnlocked() {
		color = MatchColors.SelectMatchButtonNotCompleted;
		
		UpdateMatchSelectButton();
	}
	
	private void UpdateMatchSelectButton() {
		if (matchSelectButton != null) {
			matchSelectButton.UpdateUI();
		}
	}
}

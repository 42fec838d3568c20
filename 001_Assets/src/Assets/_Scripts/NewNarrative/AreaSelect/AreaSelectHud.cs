/*
 * Opens a yes/no confirmation dialog when the area-select HUD's confirm button is clicked, handing
 * AreaSelectState.TriggerConfirmClicked to the dialog. The first click asks about flagging a
 * location, and every later click asks to confirm the area.
 */
using UnityEngine;

public class AreaSelectHud : MonoBehaviour
{
	public tk2dUIItem confirmSelectionButton;

	public tk2dTextMesh buttonLabel;

	public tk2dTextMesh placementHelpLabel;

	public bool flaggedLocation;

	private tk2dCamera mCamera;

	protected virtual void Awake()
	{
		LocateObjects();
		flaggedLocation = false;
	}

	protected virtual void LocateObjects()
	{
		// The camera is found by tag in the scene, not on this object, so the HUD camera must
		// carry the AreaSelectHudCamera tag.
		mCamera = GameObject.FindWithTag("AreaSelectHudCamera").GetComponent<tk2dCamera>();
		if (mCamera == null)
		{
			Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
		}
	}

	private void OnEnable()
	{
		// The handler is subscribed here and removed in OnDisable, so a disabled HUD gets no
		// clicks and re-enabling never adds it twice.
		confirmSelectionButton.OnClick += ConfirmSelectionClicked;
	}

	private void OnDisable()
	{
		confirmSelectionButton.OnClick -= ConfirmSelectionClicked;
	}

	private void ConfirmSelectionClicked()
	{
		string dialogText = Localization.Get("DialogFlagLocation");
		if (flaggedLocation)
		{
			dialogText = Localization.Get("DialogAreaSelect");
		}
		// The flag is set before the dialog is answered, so a "No" still switches later clicks to
		// the DialogAreaSelect text.
		flaggedLocation = true;
		DialogDataTwoButtons data = new DialogDataTwoButtons(dialogText, null, AreaSelectState.TriggerConfirmClicked, Localization.Get("ButtonNo"), Localization.Get("ButtonYes"), true);
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogTwoButtons>("Confirm Flag Location Dialog", data, true, 0.7f);
	}

	protected virtual void OnDestroy()
	{
	}
}

/*
 * Announces an unlocked recon ability. SetData looks up the ability's localized name and
 * colour-processed description and spawns its 3D model under a container, and the Continue button
 * dismisses the popup.
 */
using UnityEngine;

public class PopupReconAbilityUnlocked : PopupBase
{
	public tk2dUIItem buttonContinue;
	public tk2dTextMesh detailsText;
	public tk2dTextMesh titleText;
	public tk2dTextMesh buttonContinueText;
	public GameObject[] reconAbilityModel;
	public Transform arrayModelContainer;

	private void OnEnable()
	{
		buttonContinue.OnClick += ButtonContinueClicked;
	}

	private void OnDisable()
	{
		buttonContinue.OnClick -= ButtonContinueClicked;
	}


	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);

		PopupDataReconAbilityUnlocked popupData = dialogData as PopupDataReconAbilityUnlocked;

		// reconAbilityNumber is 1-based: for 2 the keys are "ReconAbilityName_2" and
		// "ReconAbilityDesc_2", and the model comes from reconAbilityModel[1].
		titleText.text = Localization.Get("ReconAbilityName_" + popupData.reconAbilityNumber);
		GameObject instantiation;
		ColoredText coloredText = new ColoredText(Localization.Get("ReconAbilityDesc_" + popupData.reconAbilityNumber));
		detailsText.inlineStyling = true;
		detailsText.text = coloredText.finalText;
		instantiation = arrayModelContainer.InstantiateAsChild(reconAbilityModel[popupData.reconAbilityNumber - 1]);
		// Runs after instantiation so the new model is included when the whole container moves
		// onto the GUI layer.
		arrayModelContainer.gameObject.SetLayerRecursively(MatchLayers.twoDGui);
		// Aligns the model with its container instead of keeping the prefab's own rotation.
		instantiation.transform.rotation = instantiation.transform.parent.rotation;
	}

	private void ButtonContinueClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}

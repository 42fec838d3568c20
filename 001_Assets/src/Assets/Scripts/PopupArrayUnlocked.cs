/*
 * Shows an announcement for one newly unlocked Edc Array. SetData fills the title, the button
 * text, the icon and a details string built from a localized template, and it replaces the 3D
 * model under the container. The continue button is subscribed in OnEnable, unsubscribed in
 * OnDisable, and dismisses the popup.
 */
using UnityEngine;

/// <summary>
/// This is the dialog that announces a newly unlocked Edc Array, showing its details and model.
/// </summary>
public class PopupArrayUnlocked : PopupBase
{
    public tk2dUIItem buttonContinue;
    public tk2dTextMesh detailsText;
    public tk2dTextMesh titleText;
    public tk2dTextMesh buttonContinueText;
    public tk2dSprite edcArrayIcon;

    public Transform arrayModelContainer;

    /// <summary>
    /// Called by Unity
    /// </summary>
    private void OnEnable()
    {
        buttonContinue.OnClick += ButtonContinueClicked;
    }


    /// <summary>
    /// Called by Unity
    /// </summary>
    private void OnDisable()
    {
        buttonContinue.OnClick -= ButtonContinueClicked;
    }


    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);
        // The data must be a PopupDataArrayUnlocked, because the cast result is dereferenced
        // directly.
        PopupDataArrayUnlocked data = dialogData as PopupDataArrayUnlocked;

        DefEdcArray.EdcArrayDetails details = DefEdcArray.GetDetails(data.defEdcArray.defId);

        string detailsString = Localization.Get("PopupArrayUnlockedText");
        // The template's [edcArrayName] token is replaced with the array's name. After a blank
        // line comes the description, and after another blank line a per-array localized line
        // keyed by def id, such as EdcArrayDescUnlocked_3 for def id 3.
        detailsString = detailsString.Replace("[edcArrayName]", details.name + string.Empty);
        detailsString += "\n\n";
        detailsString += details.description;
        detailsString += "\n\n";
        detailsString += Localization.Get("EdcArrayDescUnlocked_" + data.defEdcArray.defId);
        detailsText.text = detailsString;
        titleText.text = Localization.Get("PopupArrayUnlockedTitle");
        buttonContinueText.text = Localization.Get("PopupArrayUnlockedContinue");
        edcArrayIcon.SetSprite(data.defEdcArray.iconName);

        // dynamically create the array model

        LoadoutEdcArray currentModel = arrayModelContainer.GetComponentInChildren<LoadoutEdcArray>();

        if (currentModel != null)
        {
            // Any earlier model is removed so repeated SetData calls do not pile up models.
            Destroy(currentModel.gameObject);
        }

        GameObject newModel;

        if (data.defEdcArray.edcArrayData.isUnlocked)
        {
            // Unlocked arrays use the model at their def id; otherwise entry 0 is used and raised
            // to local Y 80.
            newModel = arrayModelContainer.InstantiateAsChild(Operations.Instance.edcArrayModels[data.defEdcArray.defId]);
        }
        else
        {
            newModel = arrayModelContainer.InstantiateAsChild(Operations.Instance.edcArrayModels[0]);
            newModel.transform.SetLocalPositionY(80);
        }

        // Applied after instantiation so the new model is included, and then its rotation is
        // matched to the container.
        arrayModelContainer.gameObject.SetLayerRecursively(MatchLayers.twoDGui);
        newModel.transform.rotation = newModel.transform.parent.rotation;

        SoundEffect.Play("edc_array_unlocked");
    }

    private void ButtonContinueClicked()
    {
        PopupManager.Instance.DismissPopup();
    }


    /// <summary>
    /// This function is called when the MonoBehaviour will be destroyed.
    /// </summary>
    protected override void OnDestroy()
    {

        base.OnDestroy();
    }
}

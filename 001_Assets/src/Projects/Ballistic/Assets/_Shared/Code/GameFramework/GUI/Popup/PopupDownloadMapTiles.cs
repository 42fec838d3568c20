/*
 * Shows a localized loading message and a progress bar that the caller updates through Set.
 */
using UnityEngine;

public class PopupDownloadMapTiles : PopupBase
{
    public tk2dUIProgressBar slider;
    public tk2dTextMesh label;

    public override void SetData(IGuiData popupData)
    {
        base.SetData(popupData);

        label.text = Localization.Get("DialogLoadingScreenRetrievingLocation");
    }

    public void Set(float value)
    {
        slider.Value = value;
    }
}

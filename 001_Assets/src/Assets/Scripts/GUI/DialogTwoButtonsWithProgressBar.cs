/*
 * Adds a progress bar to the two-button dialog: base SetData fills the text, buttons and
 * callbacks, and then the bar takes progressBarValue from the DialogDataTwoButtonsWithProgressBar.
 */
using UnityEngine;

public class DialogTwoButtonsWithProgressBar : DialogTwoButtons
{
    public tk2dUIProgressBar progressBar;

    protected override void Start()
    {
        base.Start();
    }

    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);
        DialogDataTwoButtonsWithProgressBar data = dialogData as DialogDataTwoButtonsWithProgressBar;

        progressBar.Value = data.progressBarValue;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}

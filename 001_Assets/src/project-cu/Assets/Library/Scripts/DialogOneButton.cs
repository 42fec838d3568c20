/*
 * Modal dialog with a message and one button. SetData fills it from DialogDataOneButton, and
 * clicking the button runs the stored action and then asks ModalDialogManager to close the dialog.
 */
using System;
using UnityEngine;


public class DialogOneButton : DialogBase
{
    public tk2dUIItem buttonOne;
    public tk2dTextMesh dialogTextMesh;
    Action mOnButtonOneClicked;


    private void OnEnable()
    {
        buttonOne.OnClick += ButtonOneClicked;
    }

    private void OnDisable()
    {
        buttonOne.OnClick -= ButtonOneClicked;
    }
    protected virtual void Start()
    {
        Vector3 size = dialog.GetComponent<Renderer>().bounds.size;
    }

    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);

        DialogDataOneButton oneButtonData = dialogData as DialogDataOneButton;
		
        buttonOne.GetComponentInChildren<tk2dTextMesh>().text = oneButtonData.buttonOneText;
		// Replace escape characters explicitly
        string processedText = oneButtonData.text.Replace("\\n", "\n");

        // ColoredText parses the text, and inline styling is enabled only when it reports that the
        // text was colored.
        ColoredText coloredText = new ColoredText(processedText);
        dialogTextMesh.inlineStyling = coloredText.textWasColored;
        dialogTextMesh.text = coloredText.finalText;
        
		if (oneButtonData.centered)
		{
			// Centres the dialog sprite on the screen extents while keeping its z.
			dialog.transform.position = new Vector3(mCamera.ScreenExtents.width/2, mCamera.ScreenExtents.height/2, dialog.transform.position.z);
		}

        mOnButtonOneClicked = oneButtonData.buttonOneClicked;
    }

    void ButtonOneClicked()
    {
        if (mOnButtonOneClicked != null)
        {
            mOnButtonOneClicked();
        }
        // The close happens after the action, so the action still runs while this dialog is the
        // active one in the manager.
        ModalDialogManager.Instance.CloseDialog();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mOnButtonOneClicked = null;
    }
}

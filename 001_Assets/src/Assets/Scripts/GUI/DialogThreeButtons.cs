/*
 * Shows a modal dialog with a message and three labeled buttons, all filled from a
 * DialogDataThreeButtons passed to SetData. Click handlers are attached while the object is
 * enabled and detached when it is disabled, so a hidden dialog ignores clicks. Each click first
 * runs the callback stored for that button, if there is one, and then asks ModalDialogManager to
 * close the current dialog.
 */
using System;
using UnityEngine;

public class DialogThreeButtons : DialogBase
{
    public tk2dUIItem buttonOne;
    public tk2dUIItem buttonTwo;
    public tk2dUIItem buttonThree;
    public tk2dTextMesh dialogTextMesh;
	
	private event EventManager.VoidDelegate mOnButtonOneClicked;
	private event EventManager.VoidDelegate mOnButtonTwoClicked;
	private event EventManager.VoidDelegate mOnButtonThreeClicked;
	
    /// <summary>
    /// Pairs with OnDisable, so each enable adds one handler per button and each disable removes it
    /// again.
    /// </summary>
    void OnEnable()
    {
        buttonOne.OnClick += ButtonOneClicked;
        buttonTwo.OnClick += ButtonTwoClicked;
        buttonThree.OnClick += ButtonThreeClicked;
    }

    void OnDisable()
    {
        buttonOne.OnClick -= ButtonOneClicked;
        buttonTwo.OnClick -= ButtonTwoClicked;
        buttonThree.OnClick -= ButtonThreeClicked;
    }
	
    protected virtual void Start()
    {
		Vector3 dialogSize = dialog.GetComponent<Renderer>().bounds.size;
    }
    
    /// <summary>
    /// dialogData must be a DialogDataThreeButtons; with any other type the as-cast gives null.
    /// </summary>
    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);
        DialogDataThreeButtons data = dialogData as DialogDataThreeButtons;
        buttonOne.GetComponentInChildren<tk2dTextMesh>().text = data.buttonOneText;
        buttonTwo.GetComponentInChildren<tk2dTextMesh>().text = data.buttonTwoText;
        buttonThree.GetComponentInChildren<tk2dTextMesh>().text = data.buttonThreeText;
        
        // Turns the two-character sequence backslash-n in data text into a real line break, so
        // "Yes\\nNo" shows on two lines. Inline styling is switched on only when ColoredText
        // reports that it colored the text.
        string dialogText = data.text.Replace("\\n", "\n");
        var ct = new ColoredText(dialogText);

        dialogTextMesh.inlineStyling = ct.textWasColored;
        dialogTextMesh.text = ct.finalText;

        // Puts the dialog at half the UI camera's screen extents and keeps its z, so draw depth is
        // unchanged; for example, extents of 1024x768 give (512, 384).
        if (data.centered)
            dialog.transform.position = new Vector3(mCamera.ScreenExtents.width/2f, mCamera.ScreenExtents.height/2f, dialog.transform.position.z);

        // Assignment replaces any earlier callbacks, so calling SetData again drops the old ones.
        // A null callback means that button only closes the dialog.
        mOnButtonOneClicked = data.buttonOneClicked;
        mOnButtonTwoClicked = data.buttonTwoClicked;
        mOnButtonThreeClicked = data.buttonThreeClicked;
    }
	
	void ButtonOneClicked()
	{
		if(mOnButtonOneClicked != null)
			mOnButtonOneClicked();

        ModalDialogManager.Instance.CloseDialog();
	}
	
	void ButtonTwoClicked()
	{
		if(mOnButtonTwoClicked != null)
			mOnButtonTwoClicked();

        ModalDialogManager.Instance.CloseDialog();
	}
	
	void ButtonThreeClicked()
	{
		if(mOnButtonThreeClicked != null)
			mOnButtonThreeClicked();

        ModalDialogManager.Instance.CloseDialog();
	}

    /// <summary>
    /// Drops the stored callbacks so the destroyed dialog no longer holds the objects they point
    /// to.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        mOnButtonOneClicked = null;
        mOnButtonTwoClicked = null;
        mOnButtonThreeClicked = null;
    }
}

/*
 * Retro-styled two-button dialog built from a DialogDataTwoButtonsRetro. The message goes straight
 * to the text mesh with no ColoredText pass, and inlineStyling keeps whatever value the text mesh
 * already has. Clicks run the stored callback, if any, and then close the dialog through
 * ModalDialogManager.
 */
using System;
using UnityEngine;

public class DialogTwoButtonsRetro : DialogBase
{
    public tk2dUIItem buttonOne;
    public tk2dUIItem buttonTwo;
    public tk2dTextMesh dialogTextMesh;

    private event EventManager.VoidDelegate mOnButtonOneClicked;
    private event EventManager.VoidDelegate mOnButtonTwoClicked;

    void OnEnable()
    {
        buttonOne.OnClick += ButtonOneClicked;
        buttonTwo.OnClick += ButtonTwoClicked;
    }

    void OnDisable()
    {
        buttonOne.OnClick -= ButtonOneClicked;
        buttonTwo.OnClick -= ButtonTwoClicked;
    }

    protected virtual void Start()
    {
        Vector3 dialogSize = dialog.GetComponent<Renderer>().bounds.size;
    }

    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);
        DialogDataTwoButtonsRetro data = dialogData as DialogDataTwoButtonsRetro;
        buttonOne.GetComponentInChildren<tk2dTextMesh>().text = data.buttonOneText;
        buttonTwo.GetComponentInChildren<tk2dTextMesh>().text = data.buttonTwoText;

        // Only backslash-n sequences are converted, for example "A\\nB" becomes two lines; no
        // other markup is processed here.
        string dialogText = data.text.Replace("\\n", "\n");

        dialogTextMesh.text = dialogText;

        // Same centering as the other dialogs: half the screen extents, with the current z kept.
        if (data.centered)
            dialog.transform.position = new Vector3(mCamera.ScreenExtents.width/2f, mCamera.ScreenExtents.height/2f, dialog.transform.position.z);

        // Replaces any earlier callbacks; null is allowed and means the button only closes the
        // dialog.
        mOnButtonOneClicked = data.buttonOneClicked;
        mOnButtonTwoClicked = data.buttonTwoClicked;
    }

    void ButtonOneClicked()
    {
        if (mOnButtonOneClicked != null)
            mOnButtonOneClicked();

        ModalDialogManager.Instance.CloseDialog();
    }

    void ButtonTwoClicked()
    {
        if (mOnButtonTwoClicked != null)
            mOnButtonTwoClicked();

        ModalDialogManager.Instance.CloseDialog();
    }

    /// <summary>
    /// Clears the callbacks so their targets are no longer referenced after destruction.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        mOnButtonOneClicked = null;
        mOnButtonTwoClicked = null;
    }
}

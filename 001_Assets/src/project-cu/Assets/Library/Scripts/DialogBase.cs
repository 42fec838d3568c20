/*
 * Base for modal dialogs; SetData keeps the passed data as DialogDataBase, or null if it is
 * another type.
 */
using UnityEngine;

public class DialogBase : GuiBase
{
    public tk2dBaseSprite dialog;

    private DialogDataBase mDialogData;

    public DialogDataBase dialogData { get { return mDialogData; } }

    public override void SetData(IGuiData dialogData)
    {        
        base.SetData(dialogData);
        mDialogData = dialogData as DialogDataBase;
    }

}

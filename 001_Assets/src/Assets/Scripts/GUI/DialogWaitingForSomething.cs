/*
 * Shows a centered waiting message whose trailing dots cycle through one, two and three and then
 * back to one, moving on every 0.3 seconds of frame time.
 */
using System;
using UnityEngine;

public class DialogWaitingForSomething : DialogBase
{
    private const float DELAY_BETWEEN_DOT_UPDATES = 0.3f;

    public tk2dTextMesh dialogTextMesh;

    private string mMessage;
    private string mDotsString = string.Empty;
    private float mElapsed = 0f;

    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);
        DialogDataWaitingForSomething data = dialogData as DialogDataWaitingForSomething;

        // Literal backslash-n becomes a newline. The converted message is kept so that Update can
        // append dots to it.
        mMessage = data.message.Replace("\\n", "\n");

        dialogTextMesh.text = mMessage;

        dialog.transform.position = new Vector3(mCamera.ScreenExtents.width/2f, mCamera.ScreenExtents.height/2f, dialog.transform.position.z);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void Update()
    {
        mElapsed += Time.deltaTime;
        if (mElapsed >= DELAY_BETWEEN_DOT_UPDATES)
        {
            // Subtracting the delay, rather than zeroing it, keeps leftover time: a 0.5 s frame
            // steps once and carries 0.2 s toward the next step.
            mElapsed -= DELAY_BETWEEN_DOT_UPDATES;
            if (mDotsString.Equals("..."))
            {
                mDotsString = ".";
            }
            else
            {
                mDotsString += ".";
            }
            dialogTextMesh.text = mMessage + mDotsString;
        }
    }
}

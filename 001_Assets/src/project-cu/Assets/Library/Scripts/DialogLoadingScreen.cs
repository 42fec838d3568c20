/*
 * Dialog showing a caption and a progress bar; SetData fills both, and Set can be called again
 * later to move the bar.
 */
using UnityEngine;

public class DialogLoadingScreen : DialogBase
{
	public tk2dUIProgressBar slider;
	public tk2dTextMesh caption;

	public override void SetData(IGuiData data)
	{
		base.SetData(data);
		DialogLoadingScreenData loadingScreenData = (DialogLoadingScreenData)data;
		caption.text = loadingScreenData.text;
	    Set(loadingScreenData.value);
	}


    public virtual void Set(float value)
	{        
        slider.Value = value;
    }
    
}

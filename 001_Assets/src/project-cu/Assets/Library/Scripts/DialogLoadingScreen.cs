using UnityEngine;

public class DialogLoadingScreen : DialogBase
{
	public tk2dUIProgressBar slider;
	public tk2dTextMesh caption;

	public override void SetData(IGuiData data)
	{
		base.SetData(data);
		DialogLoadingScreenData spinningDialogData = (DialogLoadingScreenData)data;
		caption.text = spinningDialogData.text;
	    Set(spinningDialogData.value);
	}


    public virtual void Set(float value)
	{        
        slider.Value = value;
    }
    
}

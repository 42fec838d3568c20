/*
 * Data for the progress-bar dialog: caption text and a starting value, 0 by default.
 */
using UnityEngine;

public class DialogLoadingScreenData : DialogDataBase
{
	public string text;
    public float value;
	
	public DialogLoadingScreenData(string text, float startValue = 0)
	{
		this.prefabName = "DialogProgressBar";
		this.text = text;
        this.value = startValue;
    }
}

/*
 * Data for the DialogOneButton prefab: body text, a button label and a click action, with centered
 * defaulting to true.
 */
using UnityEngine;

public class DialogDataOneButton : DialogDataBase
{
    public string text;
    public System.Action buttonOneClicked;
    public string buttonOneText;
    public bool centered;
	
	public DialogDataOneButton(string text, System.Action buttonOneClicked, string buttonOneText, bool centered = true)
	{
		this.prefabName = "DialogOneButton";
		this.text = text;
		this.buttonOneClicked = buttonOneClicked;
		this.buttonOneText = buttonOneText;
		this.centered = centered;
	}
}

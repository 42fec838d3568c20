/*
 * Data for the two-button dialog: body text, one label and one callback per button, and a
 * centering flag that defaults to true.
 */
using UnityEngine;

public class DialogDataTwoButtons : DialogDataBase
{
    public string text;
    public EventManager.VoidDelegate buttonOneClicked;
    public EventManager.VoidDelegate buttonTwoClicked;
    public string buttonOneText;
    public string buttonTwoText;
    public bool centered;
	
	
	/// <summary>
	/// Callbacks come before labels in the parameter list.
	/// </summary>
	public DialogDataTwoButtons(string text, EventManager.VoidDelegate buttonOneClicked, EventManager.VoidDelegate buttonTwoClicked, string buttonOneText, string buttonTwoText, bool centered = true)
    {
		this.prefabName = "DialogTwoButtons";
		this.text = text;
		this.buttonOneClicked = buttonOneClicked;
		this.buttonTwoClicked = buttonTwoClicked;
		this.buttonOneText = buttonOneText;
		this.buttonTwoText = buttonTwoText;
		this.centered = centered;
	}
}

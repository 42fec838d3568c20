/*
 * Data for the three-button dialog prefab: body text, a label and a callback for each button, and
 * a centering flag. The constructor fills every field and selects the prefab.
 */
using UnityEngine;

public class DialogDataThreeButtons : DialogDataBase
{
    public string text;
    public EventManager.VoidDelegate buttonOneClicked;
    public EventManager.VoidDelegate buttonTwoClicked;
    public EventManager.VoidDelegate buttonThreeClicked;
    public string buttonOneText;
    public string buttonTwoText;
    public string buttonThreeText;
    public bool centered;


    /// <summary>
    /// Takes the three callbacks first and the three labels after, matched by position; centered
    /// defaults to true.
    /// </summary>
    public DialogDataThreeButtons(string text, EventManager.VoidDelegate buttonOneClicked, EventManager.VoidDelegate buttonTwoClicked, EventManager.VoidDelegate buttonThreeClicked,
        string buttonOneText, string buttonTwoText, string buttonThreeText, bool centered = true)
    {
        this.prefabName = "DialogThreeButtons";
        this.text = text;
        this.buttonOneClicked = buttonOneClicked;
        this.buttonTwoClicked = buttonTwoClicked;
        this.buttonThreeClicked = buttonThreeClicked;
        this.buttonOneText = buttonOneText;
        this.buttonTwoText = buttonTwoText;
        this.buttonThreeText = buttonThreeText;
        this.centered = centered;
    }
}

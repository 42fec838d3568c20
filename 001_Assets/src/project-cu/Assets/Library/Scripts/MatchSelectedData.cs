/*
 * Popup data, not dialog data, for the match selection popup: title text, two labelled callbacks
 * and a centering flag.
 */
using UnityEngine;

public class MatchSelectedData : PopupDataBase
{
    public string titleText;
    public DefMatch matchDef;
    public EventManager.VoidDelegate buttonOneClicked;
    public EventManager.VoidDelegate buttonTwoClicked;
    public string buttonOneText;
    public string buttonTwoText;
    public bool centered;
    public Vector3 missionLocation;

    /// <summary>
    /// matchDef and missionLocation are not set here; they stay null and Vector3.zero until the
    /// caller assigns them.
    /// </summary>
    public MatchSelectedData(string text, EventManager.VoidDelegate buttonOneClicked, EventManager.VoidDelegate buttonTwoClicked, string buttonOneText, string buttonTwoText, bool centered = true)
    {
        this.prefabName = "MatchSelectedData";
        titleText = text;
        this.buttonOneClicked = buttonOneClicked;
        this.buttonTwoClicked = buttonTwoClicked;
        this.buttonOneText = buttonOneText;
        this.buttonTwoText = buttonTwoText;
        this.centered = centered;
    }
}

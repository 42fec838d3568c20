/*
 * Popup data for the "PopupAROutOfRange" prefab, with help text for the calibrated and
 * uncalibrated cases and an optional close callback.
 */
using UnityEngine;

public class PopupDataAROutOfRange : PopupDataBase
{
    public string CalibratedHelpText;
    public string UncalibratedHelpText;
    public EventManager.VoidDelegate buttonCloseClicked;

    public PopupDataAROutOfRange(string calibratedHelpText, string uncalibratedHelpText, EventManager.VoidDelegate buttonCloseClicked = null)
    {
        prefabName = "PopupAROutOfRange";
        CalibratedHelpText = calibratedHelpText;
        UncalibratedHelpText = uncalibratedHelpText;
        this.buttonCloseClicked = buttonCloseClicked;
    }
}

/*
 * Popup data for the "PopupChooseSaveFile" prefab with an optional selection callback.
 */
using System;
using UnityEngine;

public class PopupDataChooseSaveFile : PopupDataBase
{
    public System.Action saveFileSelected;

    public PopupDataChooseSaveFile(System.Action saveFileSelected = null)
    {
        prefabName = "PopupChooseSaveFile";
        this.saveFileSelected = saveFileSelected;
    }
}

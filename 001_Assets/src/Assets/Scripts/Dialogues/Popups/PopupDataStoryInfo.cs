/*
 * Popup data for the "PopupStoryInfo" prefab, carrying localization tokens and an image sprite
 * name.
 */
using System;
using UnityEngine;

public class PopupDataStoryInfo : PopupDataBase
{
    public string titleLocToken;
    public string descLocToken;
    public string imageSpriteName;

    /// <summary>
    /// Not set by the constructor; callers assign it separately.
    /// </summary>
    public System.Action completeCallback; 

    public PopupDataStoryInfo(string titleLocToken, string descLocToken, string imageSpriteName)
    {
        this.prefabName = "PopupStoryInfo";
        this.titleLocToken = titleLocToken;
        this.descLocToken = descLocToken;
        this.imageSpriteName = imageSpriteName;
    }

}

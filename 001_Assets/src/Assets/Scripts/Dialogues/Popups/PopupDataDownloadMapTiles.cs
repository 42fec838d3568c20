/*
 * Popup data naming the "PopupDownloadMapTiles" prefab.
 */
using UnityEngine;

public class PopupDataDownloadMapTiles : PopupDataBase
{
    public PopupDataDownloadMapTiles()
    {
        prefabName = "PopupDownloadMapTiles";
    }
}

/*
 * Scene-wide singleton exposing a tk2d camera and the progress bar prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitHudPanel : Singleton<UnitHudPanel>
{
    // Scripts
    public tk2dCamera mCamera;

    // Prefabs
    public GameObject progressbarPrefab;

}

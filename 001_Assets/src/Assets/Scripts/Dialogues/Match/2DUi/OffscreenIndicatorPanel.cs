/*
 * Scene-wide singleton that holds the offscreen indicator prefab and a pool reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffscreenIndicatorPanel : Singleton<OffscreenIndicatorPanel>
{
    // Public
    public GameObject offscreenIndicatorPrefab;

    public Pool pool;
}

/*
 * Scene singleton that holds the floating delta text prefab and its pool.
 */
using UnityEngine;

public class FloatingDeltaPanel : Singleton<FloatingDeltaPanel>
{
	public GameObject floatingDeltaTextPrefab;

	public Pool pool;
}

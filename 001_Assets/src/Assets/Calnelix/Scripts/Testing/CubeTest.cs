/*
 * On start, spawns the health bar prefab under the unit HUD panel on the NGUI layer and makes it
 * follow this object.
 */
using UnityEngine;

public class CubeTest : MonoBehaviour
{
	public GameObject healthbarPrefab;

	void Start ()
	{
		GameObject go = GameObject.Instantiate(healthbarPrefab) as GameObject;
		go.transform.parent = UnitHudPanel.Instance.transform;
		go.layer = MatchLayers.ngui;

		FollowTarget ft = Utils.GetComponentSafe<FollowTarget>(go);
		ft.Initialize(gameObject.transform);
	}

}

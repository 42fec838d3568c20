using UnityEngine;
using PathologicalGames;

public class LookAtCube : MonoBehaviour
{
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Both lookups repeat every frame; Primary_Gun must be a direct child or LookAt fails on
		// null.
		Transform gunComponent = transform.FindChild("Primary_Gun");

		gunComponent.LookAt(Utils.GetGameObjectSafe("Cube").transform);
	}

}

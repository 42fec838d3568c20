/*
 * Aims the primary gun at the current target, then rotates it -20 degrees about its own X axis.
 */
using UnityEngine;

public class BushmasterEdcArray : EdcArray
{
	protected override void LookAtTargets()
	{
		if (CanLookAt())
		{
			primaryGun.transform.LookAt(currentTarget.transform);
			primaryGun.transform.Rotate(new Vector3(-20f, 0, 0));
		}
	}
}

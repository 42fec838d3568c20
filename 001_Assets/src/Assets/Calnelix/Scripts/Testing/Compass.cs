/*
 * Rotates this object about the vertical axis to follow the device compass, using magnetic or true
 * heading as LocationService selects, once it is initialized.
 */
using UnityEngine;
using PathologicalGames;

public class Compass : MonoBehaviour
{
	void Update ()
	{
		if (!LocationService.Instance.isInitialized)
			return;

		if (LocationService.Instance.useMagneticHeading) {
			transform.rotation = Quaternion.Euler(0, -Input.compass.magneticHeading, 0);
		}
		else {
			transform.rotation = Quaternion.Euler(0, -Input.compass.trueHeading, 0);
		}
	}
}

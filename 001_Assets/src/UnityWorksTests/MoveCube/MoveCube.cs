/*
 * Drifts along x between about -10 and 10. Each frame it lerps toward a point 10 units ahead,
 * which gives roughly 5 units per second. When moveLeft is true, x increases.
 */
using UnityEngine;



public class MoveCube : MonoBehaviour
{
	public bool moveLeft = false;
	float smoothFactor = 0.5f;

	void Start ()
	{
		moveLeft = true;
	}

	void Update ()
	{
		if (transform.position.x > 10) {
			moveLeft = false;
		} else if (transform.position.x < -10) {
			moveLeft = true;
		}

		Vector3 toPos = transform.position;
		if (moveLeft) {
			toPos.x += 10;
		} else {
			toPos.x += -10;
		}

		transform.position = Vector3.Lerp(transform.position, toPos, Time.deltaTime * smoothFactor);
	}
}

/*
 * Moves this object each frame along a closed curve around the world origin. The curve parameter
 * advances by elapsed time, and the path is scaled by radius.
 */
using UnityEngine;
using PathologicalGames;

public class TestTorus : MonoBehaviour
{
	public float mTheta;
	public Vector3 offsetAngle = Vector3.zero;
	public float radius = 10.0f;

	void Update ()
	{
		mTheta += Time.deltaTime;
		Vector3 pos = Vector3.zero + TorusPosition(mTheta, radius);
		
		// While offsetAngle is zero, the yaw from forward toward the origin is stored, and the
		// path is rotated by it.
		if (offsetAngle == Vector3.zero) {
			Vector3 dif = (Vector3.zero - transform.position).normalized;
			offsetAngle = new Vector3(0, MathHelpers.SignedAngle(Vector3.forward, dif), 0);
		}

		transform.position = MathHelpers.RotatePointAroundPivot(pos, Vector3.zero, offsetAngle);
		
	}
	
	
	
	static Vector3 TorusPosition(float delta, float radius)
	{
		Vector3 position = Vector3.zero;

		position.x = Mathf.Sin(delta) + 2 * Mathf.Sin(2*delta);
		position.y =  Mathf.Sin(3*delta) * 0.5f + 1.235f;
		position.z = Mathf.Cos(delta) - 2 * Mathf.Cos(2*delta);
		position *= radius;

		return position;
	}
	
}

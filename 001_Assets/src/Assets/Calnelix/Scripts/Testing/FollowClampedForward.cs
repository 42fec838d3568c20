/*
 * Each frame, moves to the target's position and faces along its forward vector after
 * ForwardClampY, keeping world up.
 */
using UnityEngine;
using PathologicalGames;

public class FollowClampedForward : MonoBehaviour
{

	public Transform Target;

	void Update () 
	{
		if (Target == null)
			return;
			
		transform.position = Target.position;
		transform.rotation = Quaternion.LookRotation( Target.forward.ForwardClampY(), Vector3.up);
	}
}

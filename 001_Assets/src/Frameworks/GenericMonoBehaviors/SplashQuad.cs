/*
 * Detaches its object to the scene root and keeps it alive across scene loads, since
 * DontDestroyOnLoad applies only to root objects.
 */
using UnityEngine;

public class SplashQuad : MonoBehaviour
{
	public void Awake()
	{
		transform.parent = null;
		DontDestroyOnLoad(gameObject);
	}
}

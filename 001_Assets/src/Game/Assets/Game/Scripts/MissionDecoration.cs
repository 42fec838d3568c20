/*
 * Component whose Start and Update are empty, so it has no behaviour.
 */
using UnityEngine;

public class MissionDecoration : MonoBehaviour
{

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}

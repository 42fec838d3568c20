/*
 * Sets the StartScannerIntro Animator flag on start, using this object's Animator if none is
 * assigned.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class NarrativeSequence : MonoBehaviour 
{
	public Animator animController;

	void Start () 
	{
		if (animController == null)
		{
			animController = GetComponent<Animator>();
		}
		animController.SetBool("StartScannerIntro", true);
	}

}

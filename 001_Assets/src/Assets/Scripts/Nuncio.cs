/*
 * Exposes a scanner renderer reference for assignment in the Unity editor.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class Nuncio : MonoBehaviour 
{
	public Renderer scannerRenderer;
}

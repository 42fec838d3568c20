/*
 * A component that holds one ParticleSystem reference for other code to use.
 */
using UnityEngine;

public class AmbientParticle : MonoBehaviour 
{
	public ParticleSystem particle;
}

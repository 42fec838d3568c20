/*
 * Plays a particle burst only where a pulsar vision collider lies within one unit, otherwise
 * destroys itself at once; it follows navitaTransform and self-destructs after two seconds.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class NavitaParticle : MonoBehaviour
{
	public ParticleSystem particle;

	/// <summary>
	/// Seconds since Start.
	/// </summary>
	float mLifespan;

	public Transform navitaTransform;

	void Start()
	{
		if (Physics.OverlapSphere(transform.position, 1f, MatchMasks.pulsarVision).Length > 0)
		{
			mLifespan = 0;
			particle.Play();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Update()
	{
		mLifespan += Time.deltaTime;

		if (mLifespan >= 2f)
		{
			Destroy(gameObject);
		}

		if (navitaTransform != null)
		{
			transform.position = navitaTransform.position;
		}
	}
}

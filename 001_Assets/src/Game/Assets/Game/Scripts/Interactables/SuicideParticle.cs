/*
 * Plays its particle only if a pulsar vision collider lies within one unit; despawning stops it.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class SuicideParticle : MonoBehaviour
{

    public ParticleSystem particle;

    public void Play()
    {
        if (Physics.OverlapSphere(transform.position, 1f, MatchMasks.pulsarVision).Length > 0)
        {
            particle.Play();
        }
    }

    public void Stop()
    {
        particle.Stop();
    }

    void OnDespawn()
    {
        Stop();
    }
}

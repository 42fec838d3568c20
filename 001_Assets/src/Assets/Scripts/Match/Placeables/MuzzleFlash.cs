using UnityEngine;

// A gun's muzzle flash: plays the particle systems below it on each shot.
public class MuzzleFlash : MonoBehaviour
{
    public void Play()
    {
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
        {
            particle.Play();
        }
    }
}

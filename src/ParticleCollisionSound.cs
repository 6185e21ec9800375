using UnityEngine;

/// <summary>
/// Plays soundEffect whenever Unity reports a particle collision on this object.
/// </summary>
public class ParticleCollisionSound : MonoBehaviour
{
    public AudioSource soundEffect;

    void OnParticleCollision(GameObject other)
    {
        soundEffect.Play();
    }
}

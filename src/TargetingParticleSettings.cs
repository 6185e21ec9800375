/*
 * Serializable settings holding a particle prefab, a count, a speed, a colour gradient and
 * collision layer names.
 */
using UnityEngine;

[System.Serializable]
public class TargetingParticleSettings
{
    public GameObject particleType;
    public int count;
    public float speed;
    public Gradient color;

    public string[] collisionLayers;

    public TargetingParticleSettings()
    {
    }
}

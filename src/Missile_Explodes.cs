/*
 * When the missile dies, spawns every explosion effect at its position.
 */
using UnityEngine;

public class Missile_Explodes : Missile
{
    public SpawnedPrefab[] explosionEffects;

    protected override void OnDeath()
    {
        foreach (var e in explosionEffects)
        {
            e.spawn(transform.position);
        }
    }
}

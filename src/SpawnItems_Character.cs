/*
 * When spawning starts it removes its own sprite and unparents itself, then destroys its object
 * when spawning finishes.
 */
using UnityEngine;

public class SpawnItems_Character : SpawnCoins {
    public override void OnSpawnAll()
    {
        SpriteRenderer icon = GetComponent<SpriteRenderer>();
        if (icon != null)
        {
            Destroy(icon);
        }
        transform.parent = null;
    }
    public override void OnFinished()
    {
        Destroy(gameObject);
    }
}

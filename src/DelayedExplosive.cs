/*
 * Destructible that calls death once delay has counted down to zero.
 */
using UnityEngine;

public class DelayedExplosive : Destructible {
    public float delay;
    
    void Update() {
        delay -= Time.deltaTime;
        if (delay <= 0f) {
            death();
        }
    }
}

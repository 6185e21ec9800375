/*
 * On trigger entry, this region attaches a spawned effect carrying a DamageOverTime to each
 * vulnerable target and tracks it by the target's transform. Re-entering refreshes the existing
 * effect instead of stacking another. A DeathSentinel on each effect reports back through
 * notifyOfDeath, so the entry is dropped when the effect is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageRegion_DOT : DamageRegion, DMonitor {
    
    public float duration;
    public int numberOfTicks;
    public GameObject effect;

    Dictionary<Transform, DamageOverTime> affected;
    public Dictionary<Transform, DamageOverTime> Affected { get { return getOrCreateDictionary(); } }

    // The effect is applied on entering; staying inside would restart it on every physics step.
    new void OnTriggerStay2D(Collider2D col) {
    }

    void OnTriggerEnter2D(Collider2D col) {
        // Reuses the base class's layer filter, which then calls the OnHit override below.
        base.OnTriggerStay2D(col);
    }

    protected override void OnHit(I_Vulnerable v) {
        if (v == null) {
            return;
        }

        Transform t = v.getTransform();
        if (Affected.ContainsKey(t)) {
            Affected[t].initialize(damage, duration, numberOfTicks, gameObject);
        } else {
            GameObject newEffect = Instantiate(effect, t.position, effect.transform.rotation);
            newEffect.transform.parent = t;
            DeathSentinel sentinel = newEffect.AddComponent<DeathSentinel>(); // attach to new effect
            sentinel.monitor = this;
            DamageOverTime dot = newEffect.GetOrAddComponent<DamageOverTime>();
            dot.initialize(damage, duration, numberOfTicks, gameObject);
            dot.effect = newEffect;
            Affected.Add(t, dot);
        }
    }

    public void notifyOfDeath(GameObject dying) {
        DamageOverTime dot = dying.GetComponent<DamageOverTime>();

        // Removes the entry only if it still maps the effect's parent to this same DamageOverTime,
        // so an outdated notice cannot drop a newer entry.
        if (dot != null && Affected.ContainsKey(dying.transform.parent) &&  dot == Affected[dying.transform.parent]) {
            Affected.Remove(dying.transform.parent);
        }
        
    }

    Dictionary<Transform, DamageOverTime> getOrCreateDictionary() {
        if (affected == null) {
            affected = new Dictionary<Transform, DamageOverTime>(3);
        }
        return affected;
    }
}

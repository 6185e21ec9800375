/*
 * Registers itself with each listed sentinel in Start, crosses off each one that reports its
 * death, and destroys its own GameObject once none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathPartner : MonoBehaviour, DMonitor {
    public List<DeathSentinel> sentinels;

    void Start() {
        foreach (DeathSentinel s in sentinels) {
            s.setMonitor(this);
        }
    }

    public void notifyOfDeath(GameObject dying) {
        DeathSentinel s = dying.GetComponent<DeathSentinel>();
        if (s != null) {
            sentinels.Remove(s);
        }

        if (sentinels.Count < 1) {
            Destroy(gameObject);
        }
    }
}

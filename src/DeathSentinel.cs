/*
 * Reports its GameObject being disabled to a DMonitor, unless a level is loading or quitting.
 */
using UnityEngine;

public class DeathSentinel : MonoBehaviour {
    public GameObject findMonitor;
    public DMonitor monitor;

    public void Start() {
        // The lookup only fills an empty monitor, so a monitor given through setMonitor wins
        // whichever runs first.
        if (findMonitor != null && monitor == null) {
            DMonitor m = findMonitor.GetComponentInChildren<DMonitor>();
            if (m != null) {
                monitor = m;
            }
        }
    }

    public void setMonitor(DMonitor m) {
        monitor = m;
    }

    public virtual void OnDisable() {
        if (monitor != null && !LevelManager.isLoadingOrQuitting) {
            monitor.notifyOfDeath(gameObject);
        }
    }
}

/*
 * Sentinel that notifies its monitor when disabled outside level loading or quitting, and also
 * calls controlOn on every Controllable under each controlled object.
 */
using UnityEngine;

public class DeathController : DeathSentinel {
    public GameObject[] controlledObjects;
    
    public override void OnDisable() {
        if (LevelManager.isLoadingOrQuitting) {
            return;
        }
        
        base.OnDisable();

        if (controlledObjects.Length > 0) {
            controlObjects();
        }
    }

    void controlObjects() {
        foreach (GameObject g in controlledObjects) {
            // GetComponentsInChildren without arguments skips inactive children.
            Controllable[] cList = g.GetComponentsInChildren<Controllable>();
            foreach (Controllable c in cList) {
                if (c != null) {
                    c.controlOn();
                }
            }
        }
    }
}

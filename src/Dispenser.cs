/*
 * Spawns objectType at birthLocation on controlOn while enabled, destroying the oldest spawned
 * objects first so that at most maxWorld are tracked. controlOff clears isEnabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dispenser : MonoBehaviour, Controllable {
    public GameObject objectType;
    public Transform birthLocation;
    [Range(1,99)]
    public int maxWorld;
    public bool isEnabled = true;

    Queue<GameObject> dispensedObjects = new Queue<GameObject>();

    void dispense() {
        // With maxWorld 3 and three queued, the oldest is destroyed and then the new one is
        // queued.
        while (dispensedObjects.Count >= maxWorld) {
            Destroy(dispensedObjects.Dequeue());
        }
        dispensedObjects.Enqueue(GameObject.Instantiate(objectType, birthLocation.position, birthLocation.rotation));
    }

    public void controlOn() {
        if (isEnabled) {
            dispense();
        }
    }

    public void controlOff() {
        isEnabled = false;
    }
}

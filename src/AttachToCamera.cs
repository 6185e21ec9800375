/*
 * Moves child between two states: parented to the main camera 10 units along world z from it, or
 * unparented and back where it was at Awake.
 */
using UnityEngine;

public class AttachToCamera : MonoBehaviour {
    public Transform child;
    Vector3 offset = new Vector3(0, 0, 10), startPosition;

    void Awake() {
        startPosition = child.position;
    }
    public void moveAndAttach() {
        child.position = Camera.main.transform.position + offset;
        child.parent = Camera.main.transform;
    }
    public void moveAndUnattach() {
        child.parent = null;
        child.position = startPosition;
    }
}

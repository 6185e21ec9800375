/*
 * Turns a trigger into a switch: when a collider on one of the chosen layers enters, the plate
 * goes down, sets its animator flag and calls controlOn on each controlled object that has a
 * Controllable. It goes back up, calling controlOff, only when no matching collider is left
 * inside.
 */
using UnityEngine;

public class PressurePlate : MonoBehaviour {
    public bool oneShot = false;
    public GameObject[] controlledObjects;
    public LayerMask collisionLayers;

    Collider2D triggerCollider;
    Animator animator;
    bool isDown = false;

    void Awake() {
        animator = gameObject.GetComponent<Animator>();
        triggerCollider = Utils.findTriggerCollider(gameObject);
    }
    void OnTriggerEnter2D(Collider2D col) {
        if(!collisionLayers.containsLayer(col.gameObject.layer))
        {
            return;
        }
        if (isDown)
        {
            return;
        }
        setActivity(true);
        if (oneShot)
        {
            // Destroys only this component, so the plate stays down for good and controlOff is
            // never sent.
            GameObject.Destroy(this); 
        }
    }
    void OnTriggerExit2D(Collider2D col) {
        if (!collisionLayers.containsLayer(col.gameObject.layer))
        {
            return;
        }
        // Another matching body still on the plate keeps it down; e.g. a box left behind when the
        // player steps off holds the plate.
        if (!isDown || isColliding())
        {
            return;
        }
        setActivity(false);
    }
    void setActivity(bool ToF) 
    {
        isDown = ToF;
        if(animator != null) {
            animator.SetBool("isDown", isDown);
        }
        if(isDown) {
            controlObjectsOn();
        } else {
            controlObjectsOff();
        }
    }
    void controlObjectsOn() {
        foreach(GameObject g in controlledObjects) {
            Controllable c = g.GetComponent<Controllable>();
            if(c != null) {
                c.controlOn();
            }
        }
    }
    void controlObjectsOff() {
        foreach (GameObject g in controlledObjects) {
            Controllable c = g.GetComponent<Controllable>();
            if (c != null) {
                c.controlOff();
            }
        }
    }
    bool isColliding() {
        Vector2 boxOrigin = triggerCollider.bounds.center;
        Vector2 boxSize = triggerCollider.bounds.size;
        // A zero-distance box cast over the trigger's bounds works as an overlap test for the
        // chosen layers.
        return Physics2D.BoxCast(boxOrigin, boxSize, 0, Vector2.zero, 0, collisionLayers).collider != null;
    }
}

using UnityEngine;

/// <summary>
/// A trigger collider on this object that reports whether anything on collisionLayers touches it.
/// </summary>
public class Detector : MonoBehaviour {
    public LayerMask collisionLayers;

    protected Collider2D collider;

    void Awake() {
        collider = Utils.findTriggerCollider(gameObject);
    }

    // Reads the contacts of the last physics step.
    public bool isColliding() {
        return collider != null && collider.IsTouchingLayers(collisionLayers);
    }
}

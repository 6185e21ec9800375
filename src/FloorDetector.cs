/*
 * A zero-distance BoxCast over the detector's collider bounds finds a floor collider on
 * collisionLayers. getFloor stores its FloorEffects, or null, and Floor returns that stored value
 * without querying again.
 */
using UnityEngine;

public class FloorDetector : Detector {
    private FloorEffects currentFloor;

    public FloorEffects getFloor () {
        RaycastHit2D hit = Physics2D.BoxCast(collider.bounds.center, collider.bounds.size, 0f, Vector2.zero, 0f, collisionLayers);
        currentFloor = hit.collider == null ? null : hit.collider.GetComponent<FloorEffects>();
        return currentFloor;
    }

    public FloorEffects Floor {
        get {
        return currentFloor;
        }
    }
}

/*
 * Destroys any GameObject on collisionLayers that enters its trigger.
 */
using UnityEngine;

public class DestructionZone : MonoBehaviour {
    public LayerMask collisionLayers;
    
    void OnTriggerEnter2D(Collider2D incoming) {
        // A nonzero result means the layer lies outside the mask.
        if ((~collisionLayers.value & 1 << incoming.gameObject.layer) != 0) {
            return;
        }
        Destroy(incoming.gameObject);
    }
}

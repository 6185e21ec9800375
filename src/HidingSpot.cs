using UnityEngine;

public class HidingSpot : MonoBehaviour {
    private const string newLayer = "Invisible";

    private const int LAYER_ORDER_ADJUSTMENT = -20;


    /// <summary>
    /// Only stealthed Characters are hidden. The layer check keeps an overlapping second spot from
    /// applying the -20 sort offset again.
    /// </summary>
    void OnTriggerEnter2D (Collider2D incoming) {
        Character c = incoming.GetComponent<Character>();

        // Ignore if not a Character or not stealthed or if already with the new layer
        if (c == null || !c.IsStealthed || c.gameObject.layer == LayerMask.NameToLayer(newLayer))
        return;

        // Prevent the player from interacting with anything while hiding
        c.StealthLocked = true;
        c.CanInteract = false;

        c.actor.IsPushing = false;

		c.gameObject.layer = LayerMask.NameToLayer(newLayer);
		c.actor.adjustSortingOrders(LAYER_ORDER_ADJUSTMENT);

		c.actor.Weapon.IgnoreCollision = true;
    }

    void OnTriggerExit2D (Collider2D outgoing) {
        Character c = outgoing.GetComponent<Character>();

        // Only characters on the Invisible layer are restored. They go back to the Player layer
        // and sort order 0, not to their values before entering.
        if (c == null || c.gameObject.layer != LayerMask.NameToLayer(newLayer))
        return;

        c.StealthLocked = false;
        c.CanInteract = true;

        c.gameObject.layer = LayerMask.NameToLayer("Player");
        c.actor.setSortingOrders(0);

        c.actor.Weapon.IgnoreCollision = false;
	}
}

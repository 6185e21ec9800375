/*
 * Picking this object up runs the base interaction, arms the player's actor and destroys
 * destroyOnPickup.
 */
using UnityEngine;

public class IntObj_RahkansDagger : InteractableObject_SingleState {
    public GameObject destroyOnPickup;

    public override void OnInteract () {
        base.OnInteract();

        Player._Actor.HasWeapon = true;
        Destroy(destroyOnPickup);
    }
}

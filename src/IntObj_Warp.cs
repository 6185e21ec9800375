/*
 * Fades to black, moves the player to the linked warp's position, fades back in, and enables the
 * linked warp so the trip can be made in reverse. The entities frozen by the first freeze call are
 * released after the fade.
 */
using UnityEngine;
using System.Collections;

public class IntObj_Warp : InteractableObject_SingleState, Controllable
{
    public IntObj_Warp  linkedLocation;
    private float       fadeTime = 0.5f;

    public override void OnInteract()
    {
        base.OnInteract();

        // Warp the player
        StartCoroutine( warp(Player._Transform) );

        // Enable the linked-location trigger
        linkedLocation.enabled = true;
    }

    IEnumerator warp(Transform warper) 
    {
        var frozen = Entity.freezeAllEntities(true);

        yield return UIColorOverlay.crossFade(Color.black.transparent(), Color.black, fadeTime);
        // The Vector2 cast puts the player at z 0.
        warper.position = (Vector2)linkedLocation.transform.position;
        yield return UIColorOverlay.fadeTo(new Color(0, 0, 0, 0), fadeTime);

        Entity.freezeAllEntities(frozen, false);
    }

    public override void controlOn()
    {
        enabled = !enabled;
    }

    public override void controlOff()
    {
        enabled = false;
    }

}

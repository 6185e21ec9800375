/*
 * An interactable tied to the thrown dagger. Using it asks the dagger ability to return the dagger
 * and hides the helper object, then runs the base logic. createHelper parents the helper to a
 * target and sizes its box collider to the target's bounds scaled 2 by 1.5, centred on the target.
 */
using UnityEngine;

public class IntObj_DaggerThrow : InteractableObject_SingleState
{
    public GameObject helperObject;

    private Vector2 sizeMultiplider = new Vector2(2f, 1.5f);

    public override void OnInteract()
    {
        returnBlade();
        base.OnInteract();
    }

    public void returnBlade()
    {
        PlayerAbility_DaggerThrow.main.returnDagger();
        destroyHelper();
    }

    public void createHelper(Transform onTransform)
    {
        Bounds bounds = new PhysicsBody(onTransform.gameObject).Bounds;
        bounds.size = Vector2.Scale(bounds.size, sizeMultiplider);

        helperObject.SetActive(true);
        helperObject.transform.parent = onTransform;
        helperObject.transform.localScale = Vector3.one;
        helperObject.transform.rotation = Quaternion.identity;
        BoxCollider2D collider = helperObject.GetComponent<BoxCollider2D>();

        collider.size = bounds.size;
        helperObject.transform.position = bounds.center;
        helperObject.transform.GetChild(0).localScale = Vector3.one;
        // The first child sits on the top edge of the scaled bounds: a 1 by 2 target gives a 2 by
        // 3 box, with the child 1.5 above the centre.
        helperObject.transform.GetChild(0).position = bounds.center + new Vector3(0, bounds.extents.y, 0);
    }

    public void destroyHelper()
    {
        if (helperObject != null)
        {
            // Hidden rather than destroyed, so the next stun can place it again.
            helperObject.SetActive(false);
        }
    }
}

/*
 * Returns the blade through the origin script, runs the base logic, then destroys this GameObject.
 */
using UnityEngine;

public class IntObj_DaggerThrowHelper : InteractableObject_SingleState
{
    public IntObj_DaggerThrow originScript;

    public override void OnInteract()
    {
        originScript.returnBlade();
        base.OnInteract();
        Destroy(gameObject);
    }
}

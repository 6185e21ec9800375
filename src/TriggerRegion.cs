/*
 * When a collider on collisionLayers enters, calls the on functions of every TriggeredObject.
 * OneShot then destroys the region, and OneShotRepeatable fires again on each entry. Toggle also
 * calls the off functions on exit, once no collider on those layers still touches the region.
 * TriggeredObject pairs a target GameObject with arrays of CalledFunction entries for on and off.
 */
using UnityEngine;

public class TriggerRegion : MonoBehaviour
{
    public enum TriggerType { OneShot, OneShotRepeatable, Toggle };
    public TriggerType triggerType;
    public TriggeredObject[] triggeredObjects;
    public LayerMask collisionLayers;

    private Collider2D triggerCollider;

    void Awake()
    {
        // Used by the exit check to see whether anything on the layers is still inside.
        triggerCollider = Utils.findTriggerCollider(gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (!collisionLayers.containsLayer(col.gameObject.layer))
        {
            return;
        }

        triggerAllObjects();

        // Toggle and OneShotRepeatable both fire on every entry; only OneShot is removed.
        if (triggerType == TriggerType.OneShot)
        {
            Destroy(this.gameObject);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (!collisionLayers.containsLayer(col.gameObject.layer))
        {
            return;
        }

        //This is here to make it so wide Toggles can't be constantly toggled.
        //Only works so far as to prevent double-toggling for 2D, so test when necessary
        if (triggerCollider.IsTouchingLayers(collisionLayers))
        {
            return;
        }

        // Only Toggle runs the off functions; the other types never do.
        if (triggerType == TriggerType.Toggle)
        {
            unTriggerAllObjects();
        }
    }

    void unTriggerAllObjects()
    {
        for (int i = 0; i < triggeredObjects.Length; i++)
        {
            triggeredObjects[i].call_OffFunctions();
        }
    }

    void triggerAllObjects()
    {
        for (int i = 0; i < triggeredObjects.Length; i++)
        {
            triggeredObjects[i].call_OnFunctions();
        }
    }
}

[System.Serializable]
public class TriggeredObject
{
    public GameObject triggeredObject;
    public CalledFunction[] calledFunctionOn;
    public CalledFunction[] calledFunctionOff;
    /// <summary>
    /// A default label for the entry.
    /// </summary>
    public string editorName = "Triggered Object";

    public TriggeredObject()
    {

    }

    /// <summary>
    /// Calls each on entry with triggeredObject, in array order.
    /// </summary>
    public void call_OnFunctions()
    {
        for (int i = 0; i < calledFunctionOn.Length; i++)
        {
            calledFunctionOn[i].call(triggeredObject, true);
        }
    }

    /// <summary>
    /// Calls each off entry with triggeredObject, in array order.
    /// </summary>
    public void call_OffFunctions()
    {
        for (int i = 0; i < calledFunctionOff.Length; i++)
        {
            calledFunctionOff[i].call(triggeredObject, true);
        }
    }
}

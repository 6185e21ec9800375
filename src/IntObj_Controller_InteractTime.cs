/*
 * After either interact overload runs the base logic, starts a coroutine that sends control-on to
 * the Controllable in each listed target's hierarchy, skipping unset targets, and with
 * selfDestruct then removes this component.
 */
using System.Collections;
using UnityEngine;

public class IntObj_Controller_InteractTime : InteractableObject_InteractTime_MultiState
{
    public ControlledObject[] controlledObjects;
    public bool selfDestruct;

    public override void OnInteract()
    {
        base.OnInteract();
        StartCoroutine(triggerObjects());
    }

    public override void OnInteract(int stateNum)
    {
        base.OnInteract(stateNum);
        StartCoroutine(triggerObjects());
    }


    private IEnumerator triggerObjects()
    {
        // As in IntObj_Controller, a target with no Controllable in its children is skipped.
        foreach (ControlledObject co in controlledObjects)
        {
            Controllable controllable = null;
            if (co.controlledObject != null)
            {
                controllable = co.controlledObject.GetComponentInChildren<Controllable>();
                if (controllable != null)
                    controllable.controlOn();
            }
        }
        if (selfDestruct)
        {
            Destroy(this);
        }
        // Every signal is sent as soon as the coroutine starts, before this single yield, which
        // only ends it.
        yield return null;
    }
}

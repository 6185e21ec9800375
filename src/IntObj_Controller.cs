/*
 * When used, sends a control-on signal to every listed target whose GameObject is set, and with
 * selfDestruct disables this component. Each ControlledObject forwards controlOn or controlOff to
 * the first Controllable found on its GameObject or children and does nothing if there is none.
 */
using UnityEngine;

public class IntObj_Controller : InteractableObject_MultiState
{
    public ControlledObject[] controlledObjects;
    public bool selfDestruct;

    public override void OnInteract()
    {
        base.OnInteract();
        foreach (ControlledObject c in controlledObjects)
        {
            if (c.controlledObject != null)
            {
                c.controlOn();
            }
        }
        if (selfDestruct)
        {
            enabled = false;
        }
    }
}

[System.Serializable]
public class ControlledObject : Controllable
{
    public GameObject controlledObject;

    public void controlOn()
    {
        Controllable cObject = controlledObject.GetComponentInChildren<Controllable>();

        if (cObject != null)
        {
            cObject.controlOn();
        }
    }

    public void controlOff()
    {
        Controllable cObject = controlledObject.GetComponentInChildren<Controllable>();

        if (cObject != null)
        {
            cObject.controlOff();
        }
    }
}

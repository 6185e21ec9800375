/*
 * Applies each EnableObjects entry when used and on either a control-on or control-off signal.
 * Each entry makes its object active or inactive, or flips its current active state.
 */
using UnityEngine;
using System;

public class IntObj_Enabler : InteractableObject_SingleState, Controllable
{
    public EnableObjects[] controlledObjects;

    public override void OnInteract()
    {
        base.OnInteract();
        foreach (EnableObjects eo in controlledObjects)
        {
            eo.setActive();
        }
    }
    
    public override void controlOn()
    {
        OnInteract();
    }

    public override void controlOff()
    {
        // Calls the base interaction, not this class's override, then applies the same entries, so
        // a control-off has the same effect as a control-on.
        base.OnInteract();
        foreach (EnableObjects eo in controlledObjects)
        {
            eo.setActive();
        }
    }
}

[Serializable]
public class EnableObjects
{
    public enum ControlType { Enable, Disable, Toggle}
    public GameObject affectedObject;
    public ControlType control;

    public void setActive()
    {
        // Starts as true, so any control value outside the three cases enables the object.
        bool enable = true;

        switch (control)
        {
            case ControlType.Enable:
                enable = true;
                break;
            case ControlType.Disable:
                enable = false;
                break;
            case ControlType.Toggle:
                // Toggle flips the object's own active flag.
                enable = !affectedObject.activeSelf;
                break;
        }
        affectedObject.SetActive(enable);
    }
}

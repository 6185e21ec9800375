/*
 * On each use, turns on every listed moving platform and then sets its travel index to the entry's
 * value, skipping entries without a platform.
 */
using UnityEngine;
using System;

public class IntObj_ElevatorCall : InteractableObject_MultiState
{
    [Serializable]
    public class ControlledPlatform
    {
        public MovingPlatform platform;
        public int setTravelIndex;
    }

    public ControlledPlatform[] controlledPlatforms;

    public override void OnInteract()
    {
        base.OnInteract();
        controlPlatforms();
    }

    private void controlPlatforms()
    {
        for (int i = 0; i < controlledPlatforms.Length; i++)
        {
            if (controlledPlatforms[i].platform == null) { continue; }
            controlledPlatforms[i].platform.controlOn();
            // Set after controlOn, so the entry's index is the last thing applied.
            controlledPlatforms[i].platform.setTravelIndex(controlledPlatforms[i].setTravelIndex);
        }
    }
}

/*
 * Counts control signals from several sources, one up for each controlOn and one down for each
 * controlOff, and runs the controller's interaction whenever the count reaches onSignalsRequired.
 * The count goes into the package's state field.
 */
using UnityEngine;

public class IntObj_Controller_MultiSource : IntObj_Controller, Controllable, SaveableComponent
{
    public int onSignalsRequired;
    private int on_signal_count;

    public override void controlOn()
    {
        on_signal_count++;
        // With onSignalsRequired 2, the first signal does nothing, the second interacts, and a
        // third interacts again because the count is still at least 2.
        if (on_signal_count >= onSignalsRequired)
        {
            OnInteract();
        }
    }

    public override void controlOff()
    {
        on_signal_count--;
    }

    public override PackagedComponent save()
    {
        return new PackagedInteractableObject(this, enabled, on_signal_count);
    }

    public override bool load(PackagedComponent p)
    {
        if (!(p is PackagedInteractableObject)) { return false; }
        PackagedInteractableObject package = (PackagedInteractableObject)p;
        on_signal_count = package.state;
        enabled = package.isEnabled;

        return true;
    }
}

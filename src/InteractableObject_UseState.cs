/*
 * Each interaction toggles a use mode. Starting use takes control away from the player, and Update
 * then calls OnUsedUpdate every frame. Ending use starts the cooldown and gives control back, and
 * interactions are refused while the cooldown runs.
 */
using UnityEngine;

public class InteractableObject_UseState : InteractableObject
{
    public Timer        cooldown;
    protected bool      isBeingUsed;

	public override bool interactionConditions()
	{
        if ( cooldown.isActive() )
        {
            return false;
        }

        return base.interactionConditions();
	}

	public override void OnInteract()
	{
        base.OnInteract();
        setUsedState(!isBeingUsed);
	}

    void Update()
    {
        // Update function for when we are being 'used'
        if (isBeingUsed)
        {
            OnUsedUpdate();
        }
    }

    /// <summary>
    /// For when the object is being 'used'
    /// </summary>
    protected virtual void OnUsedUpdate()
    {
    }

    public void setUsedState(bool ToF)
    {
        isBeingUsed = ToF;
        if (isBeingUsed) OnStart();
        else OnFinish();
    }
	
    public virtual void OnStart()
    {
        Player.main.IsControllable = false;
    }

    public virtual void OnFinish()
    {
        // The cooldown starts only when use ends, so an interaction right after finishing is
        // refused.
        cooldown.startTimer();
        Player.main.IsControllable = true;
    }
}

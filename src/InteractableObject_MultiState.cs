using UnityEngine;

/// <summary>
/// Object that cycles through states, gated by a Timer cooldown instead of by disabling.
/// </summary>
public class InteractableObject_MultiState : InteractableObject, SaveableComponent 
{
	[System.Serializable]
	public class InteractableObjectState
	{
        public  string      soundEffect;
        public  string      animationTriggerName;   //empty if unused
        public  float       interactCooldown;
	}
	
	public      InteractableObjectState[]   states;
	
	[SerializeField]
	protected   int currentStateNum = 0;    // currentState <- states[currentStateNumber]

	protected   Timer   cooldown = new Timer(0);
	
	// virtual functions --------------------------------------------------------
    /// <summary>
    /// A basic 'on or off' interaction condition
    /// </summary>
    /// <returns></returns>
	public override bool interactionConditions()
	{
        // Refused with no states or while the cooldown runs.
        if (states.Length < 1 || cooldown.isActive())
            return false;

        return base.interactionConditions();
	}
	
	/// <summary>
	/// The cooldown length is that of the state just entered.
	/// </summary>
	public override void OnInteract()
	{
        // set current state to the state that was assigned as the next state
        currentStateNum = getNextState();
        base.OnInteract();

        // effects
        playSound( currentStateNum );
        playAnimation( currentStateNum );
        
        // interact cooldown
        cooldown.startTimer(states[currentStateNum].interactCooldown);
	}

    /// <summary>
    /// Only indices past the end wrap to 0. Callers must not pass negatives. No cooldown is
    /// started.
    /// </summary>
    public virtual void OnInteract(int stateNum)
    {
        // Manual assignment of next state number
        currentStateNum = (stateNum >= states.Length ) ? 0 : stateNum;
        base.OnInteract();

        // Effects
        playSound(currentStateNum);
        playAnimation(currentStateNum);
    }

    //non-virtual ------------------------------------------------
    
    public int getState()
    {
        return currentStateNum;
    }
    
   public int getNextState()
    {
       // Wraps to 0. For example, with 3 states, 2 becomes 0. It is reached through interact only
       // when states is non-empty, since % 0 throws.
       return (currentStateNum+1) % states.Length;
    }
    
    protected void playSound(int s)
    {
        // Find the attached sound-kit and play our desired effect
        SoundKit x = GetComponent<SoundKit>();
        if (x != null)
            x.Play(states[s].soundEffect);
    }
    
    protected void playAnimation(int s)
    {
        // An empty trigger name skips the animation.
        if (string.IsNullOrEmpty(states[s].animationTriggerName))
            return;

        Animator a = GetComponent<Animator>();
        if (a != null)
            a.SetTrigger(states[s].animationTriggerName);
    }

	// Saveable (default behavior) ------------------------------
	
	public   virtual PackagedComponent    save()
	{			
		// The cooldown timer is not part of the saved package.
		return new PackagedInteractableObject(this, enabled, currentStateNum); 
	}
	
	public   virtual    bool    load(PackagedComponent p)
	{
		//Make sure it's the right type of package
		if (!(p is PackagedInteractableObject))		
			return false;
		
      // cast the package to the correct type and unpack values to our local variables	
        PackagedInteractableObject d = (PackagedInteractableObject) p;       //cast the generic package
        // The animation is replayed only when the loaded state differs from the current one.
        if ( currentStateNum != d.state )
        {
            currentStateNum = d.state;
            playAnimation(d.state);
        }

        enabled = d.isEnabled; 
        	
		return true;
	}
}

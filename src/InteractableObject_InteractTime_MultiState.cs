using UnityEngine;
using System.Collections;

/// <summary>
/// Hold-to-use object that cycles through states. The state and enabled flag are saved.
/// </summary>
public class InteractableObject_InteractTime_MultiState : InteractableObject_InteractTime, SaveableComponent 
{
	[System.Serializable]
	public class InteractableObjectState
	{
        public  string      soundEffect;
        public  string      animationTriggerName;   //empty if unused
        public  float       interactCooldown;
	}
	
	public      InteractableObjectState[] states;
	
	[SerializeField]
	protected   int currentStateNum = 0;    // currentState <- states[currentStateNumber]

	// virtual functions --------------------------------------------------------
    /// <summary>
    /// A basic 'on or off' interaction condition
    /// </summary>
    /// <returns></returns>
	public override bool interactionConditions()
	{
        // With no states it never interacts.
        if ( states.Length < 1 )
            return false;

        return base.interactionConditions();
	}
	
	/// <summary>
	/// After each use the object is disabled, and a coroutine re-enables it after the new state's
	/// interactCooldown. Coroutines keep running while the component is disabled.
	/// </summary>
	public override void OnInteract()
	{
        // set current state to the state that was assigned as the next state
            currentStateNum = getNextState();
            base.OnInteract();
        // effects
            playSound( currentStateNum );
            playAnimation( currentStateNum );

        // disable object
            enabled = false; 
        // interact cooldown
            StartCoroutine(cooldown( states[currentStateNum].interactCooldown ));
	}

    /// <summary>
    /// Only indices past the end wrap to 0. Callers must not pass negatives. Manual assignment
    /// skips the disable and cooldown.
    /// </summary>
    public virtual void OnInteract(int stateNum)
    {
        // Manual assignment of next state number
        currentStateNum = (stateNum >= states.Length) ? 0 : stateNum;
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
       // Wraps to the first state. For example, with 3 states, 2 becomes 0.
       return (currentStateNum+1 >= states.Length) ? 0 : currentStateNum + 1;
    }
    
    void playSound(int s)
    {
        // Find the attached sound-kit and play our desired effect
        SoundKit x = GetComponent<SoundKit>();
        if (x != null)
            x.Play(states[currentStateNum].soundEffect);
    }
    
    void playAnimation(int s)
    {
        Animator a = GetComponent<Animator>();
        if (a != null && !string.IsNullOrEmpty(states[s].animationTriggerName))
            a.SetTrigger(states[s].animationTriggerName);
    }
    
    IEnumerator cooldown(float t)
    {
        yield return new WaitForSeconds(t);
        enabled = true;
    }

	// Saveable (default behavior) ------------------------------
	
	public   virtual PackagedComponent    save()
	{			
		// A save taken during the cooldown records the object as disabled.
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
        // Saved during the cooldown: it runs again, as after a use.
        if ( !enabled )
            StartCoroutine(cooldown( states[currentStateNum].interactCooldown ));
        	
		return true;
	}	
}

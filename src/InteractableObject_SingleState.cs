using UnityEngine;

/// <summary>
/// One-shot interactable. Using it plays effects, disables it and spawns its child items.
/// </summary>
public class InteractableObject_SingleState : InteractableObject, SaveableComponent
{
    public string           animationTriggerName;       // Emply if we don't want an animation
    public string           interactorAnimationTriggerName; // empty if not used
    public string           soundEffect;
    
    [SerializeField]
    protected   Animator anim;

    void Awake()
    {
        // A serialized Animator takes precedence. Otherwise the one on this object is used.
        if (anim == null)
            anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Auto-disable + play effects
    /// </summary>
	public override void OnInteract()
    {
        playSound();
        playAnimation();
        // Disabled so that interact refuses afterward. Subclasses that re-enable it can be used
        // again.
        enabled = false;
        spawnItems();

        base.OnInteract();
    }

    protected void playSound()
    {
        // Find the attached sound-kit and play our desired effect
        SoundKit x = GetComponent<SoundKit>();
        if (x != null)
            x.Play(soundEffect);
    }

    protected void playAnimation()
    {
        if (anim != null && !string.IsNullOrEmpty(animationTriggerName))
            anim.SetTrigger(animationTriggerName);
    }

    private void spawnItems()
    {
        // Get spawnitems component
        SpawnItems[] spawnedItems = GetComponentsInChildren<SpawnItems>();
        foreach (SpawnItems s in spawnedItems)
            s.spawnAll();
    }
	
    public void overrideAnimator(Animator newAnimator)
    {
        anim = newAnimator;
    }
	// Saveable implements the following behavior ------------------------------
	
	public   virtual PackagedComponent    save()
	{	
		// The state slot holds the number of spawned items, not a state index.
		return new PackagedInteractableObject( this, enabled, countSpawnedItems() ); 
    // I use the third parm to record the number of spawned items
	
	}
	public   virtual    bool    load(PackagedComponent p)
	{
		//Make sure it's the right type of package
		if (!(p is PackagedInteractableObject))		
			return false;
		
      // cast the package to the correct type and unpack values to our local variables	
        PackagedInteractableObject d = (PackagedInteractableObject) p;       //cast the generic package
		int numSpawned = d.state;

        // Loads enabled when saved enabled or when any items were spawned. For example, saved
        // disabled with 2 spawned loads enabled.
        enabled = d.isEnabled || numSpawned > 0;    
    // Auto-disable if we've spawned items, otherwise, use the saved enabled state	
        if ( !enabled )     
            playAnimation();
        
		return true;
	}
}

using UnityEngine;

/// <summary>
/// Base for interactables. interact() runs OnInteract only when interactionConditions allows, and
/// by default that means only while enabled.
/// </summary>
public abstract class InteractableObject : MonoBehaviour, Controllable
{
	// Virtual functions -----------------------------------------------------------

	protected virtual void Start()
	{
	}
	
	//Non-virtual methods ----------------------------------------------------------	
	
	/// <summary>
	/// Triggers an interaction from another script, checks if it can, and if so, calls OnInteract().
	/// </summary>
	public virtual void interact(Object interactor)
	{
        // The interactor argument is not used at this level.
        if ( !interactionConditions() )
            return;

        OnInteract();
	}
	
	/// <summary>
	/// Returns true if the object is able to interact.
	/// </summary>
	public virtual bool interactionConditions()
	{
		return enabled;
	}

	/// <summary>
	/// Automatically called when the state changes.
	/// </summary>
	public virtual void OnInteract()
	{
		//Executes one time when we have changed state
	}

    // Controllable 

    public virtual void controlOn()
    {
        // Both control signals fire OnInteract directly, without checking interactionConditions.
        OnInteract();
    }

    public virtual void controlOff()
    {
        OnInteract();
    }

    //Utilitiy & Protected methods --------------------------------------------------------
    
    protected int countSpawnedItems()
    {
        int numSpawned = 0;
        
        // Get spawnitems component
        SpawnItems[] spawnedItems = GetComponentsInChildren<SpawnItems>();
        // Sums Count over SpawnItems on this object and its children. The result is 0 when there
        // are none.
        foreach(SpawnItems s in spawnedItems)
            numSpawned += s.Count;
        
        return numSpawned;
    }
}

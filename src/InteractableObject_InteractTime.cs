using UnityEngine;

/// <summary>
/// Hold-to-activate base. interact() only arms it, and Update then drives a world progress bar
/// while the player stays in range and holds Interact.
/// </summary>
public abstract class InteractableObject_InteractTime : InteractableObject
{
    private     const string    interactBarPath     = "UI/UI_WorldProgressBar";
    private     static GameObject interactBarPrefab;

    public  float       timeToActivate;
    public  Vector2     UIBarOffset;
    public  Vector2     UIBarScale;
    public  Gradient    UIBarColor;

    private     UI_WorldProgressBar bar;                    // Reference to our spawned instance
    private     bool                checkButtonHeld;        // Did we press it this round?
    private     Collider2D          triggerCollider;        // Reference to our trigger collider component

    // Virtual functions ----------------------------------------------

    protected override void Start()
    {
        base.Start();

        // Find a trigger collider and store it 
        foreach( Collider2D c in GetComponentsInChildren<Collider2D>() )
            if ( c.isTrigger )
            {
                // The first trigger collider found defines the range. With none, the player is
                // never in range and the object never activates.
                triggerCollider = c;
                break;
            }

        loadUIBar();
    }

    /// <summary>
    /// Returns True if the player is inside our collider
    /// </summary>
    /// <returns></returns>
    bool playerInRange()
    {
        // The player's z extent is made infinite, so depth differences never stop the overlap.
        if ( triggerCollider == null )
            return false;

        // Ignore z coord.
        Bounds playerBounds = new Bounds(
            Player._PhysicsBody.Bounds.center,
            new Vector3(Player._PhysicsBody.Bounds.size.x, Player._PhysicsBody.Bounds.size.y, Mathf.Infinity));

        return triggerCollider.bounds.Intersects(playerBounds);
    }

    public override bool interactionConditions()
    {
        if (!playerInRange())
            return false;

        return base.interactionConditions();
    } 

    public override void interact(Object interactor)
    {
        if ( !interactionConditions() )
            return;

        // This arms the hold check instead of calling OnInteract.
        checkButtonHeld = true;
    }

    public virtual void OnProgressStart()
    {

    }

    public virtual void OnProgressCancel()
    {
        // Cancelling destroys the bar and disarms, so the player must press again.
        destroyUIBar();
    }

    /// <summary>
    /// Holding fills the bar. Once it is full, OnInteract fires on the next frame the button is
    /// still held. Releasing early or leaving range cancels.
    /// </summary>
    void Update()
    {
        if (!checkButtonHeld)
            return;

        if ( interactionConditions() )  //player is in range
        {
            if (bar == null)
            {
                createUIBar();
                OnProgressStart();      // Optional callback for prog. bar. startup procedures
            }

            // Add progress
            if (InputManager.Interact() && !bar.isCompleted)
                bar.addProgressTime( Time.deltaTime );

            // Complete
            else if ( InputManager.Interact() )
            {
                OnInteract();
                destroyUIBar();
            }

            // Cancel progress
            else
                OnProgressCancel();
        }
        else
            OnProgressCancel();
    }

    void loadUIBar()
    {
        // The prefab is static, so it is loaded once and shared by all instances.
        if (interactBarPrefab != null)
            return;

        // Why load it again if we already have it 
        interactBarPrefab = Resources.Load<GameObject>(interactBarPath);
    }

    void createUIBar()
    {
            // Offset the UI from our position
        Vector2 spawnPos = (Vector2)this.transform.position + UIBarOffset;

            // Spawn the prefab
        GameObject instance = Instantiate(interactBarPrefab, spawnPos, interactBarPrefab.transform.rotation);
        // Only x and y come from UIBarScale. z is kept at 1.
        instance.transform.localScale = new Vector3(UIBarScale.x, UIBarScale.y, 1);

            // Get the UI bar component
        bar = instance.GetComponentInChildren<UI_WorldProgressBar>();
        bar.initialize(timeToActivate, UIBarColor);
    }

    void destroyUIBar()
    {
        // Clearing the flag stops Update's work until the next interact().
        checkButtonHeld = false;
        Destroy(bar.gameObject);
        bar = null;
    }
}

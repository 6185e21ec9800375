using UnityEngine;

/// <summary>
/// Knocks the affected Rigidbody2D over when used, and can also move it to another layer, enable a
/// collider and spawn child items.
/// </summary>
public class IntObj_PhysicsToy: InteractableObject_SingleState 
{
    /// <summary>
    /// If not left blank, the affected Rigidbody's layer will change to this when interaction occurs.
    /// </summary>
    [Tooltip("If not left blank, the affected Rigidbody's layer will change to this when interaction occurs.")]
    public string       newLayer;
    public Vector2      force;
    public Limits       torqueRange;
    public Rigidbody2D  affected;
    public Collider2D   enabledCollider; //The collider to enable when activated
    public Timer        cooldown;
    
    /// <summary>
    /// Interaction is refused while the cooldown runs, whatever the enabled state.
    /// </summary>
    public override bool interactionConditions()
    {
        if ( cooldown.isActive() )
            return false;

        return base.interactionConditions();
    }

    public override void OnInteract() 
    {
        base.OnInteract();

        // Make sure a reference was assigned
        if (affected == null)
        {
            Debug.LogError("IntObj_KnockOver: 'affected' reference not set.");
            return;
        }

        // Change layer (if applicable)
        setAffectedLayer();

        // Activate any colliders that we diabled
        applyCollisionRules();

        // And push it over
        affected.isKinematic = false;
        // The horizontal push is mirrored by the player's facing. For example, force (200, 50)
        // with Facing -1 becomes (-200, 50).
        affected.AddForce(new Vector2(force.x * Player.main.Facing, force.y));
        affected.AddTorque(torqueRange.getRandom());

        cooldown.startTimer();
        // Base OnInteract disabled this object. Turning it back on lets it be knocked again once
        // the cooldown ends.
        enabled = true;

        // Check if there are any items to spawn
        SpawnItems s = GetComponentInChildren<SpawnItems>();
        if (s != null)
            s.spawnAll();
    }

    void setAffectedLayer()
    {
        // An empty name leaves the layer unchanged.
        if ( newLayer != string.Empty)
            affected.gameObject.layer = LayerMask.NameToLayer(newLayer);
    }

    // ----------------------------------------------------------------------------- 

    void applyCollisionRules()
    {
        if (enabledCollider != null )
        {
            //enable colliders and ignore collision between enabled collider and the player
            enabledCollider.enabled = true;
            // The newly enabled collider is set to ignore the player, so it does not block or push
            // the player.
            PhysicsBody.ignoreCollision(enabledCollider, Player._PhysicsBody, true);
        }
    }

}

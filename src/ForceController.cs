using UnityEngine;

public class ForceController : MonoBehaviour {
    public Vector2 force;
    public ForceMode2D forceMode;

    private Rigidbody2D rigid_body;


    void Awake () {
        // Reuses an existing Rigidbody2D or adds one, so there is always a body to push.
        rigid_body = GetComponent<Rigidbody2D>() != null ? GetComponent<Rigidbody2D>() : gameObject.AddComponent<Rigidbody2D>();
        // The force is applied once on Awake; later pushes need applyForce calls.
        applyForce();
    }

    /// <summary>
    /// Applies the force to its Rigidbody2D.
    /// </summary>
    public void applyForce () {
        rigid_body.AddForce(force, forceMode);
    }
}

/// <summary>
/// Stores information about a frozen Entity.
/// </summary>
public struct FrozenEntity {
    public Entity entity;
    public bool wasFrozen;

    /// <summary>
    /// Stores information about a frozen Entity.
    /// </summary>
    /// <param name="entity">The Entity that was frozen.</param>
    /// <param name="wasFrozen">If the Entity was already frozen before it became a victim.</param>
    public FrozenEntity (Entity entity, bool wasFrozen) {
        this.entity = entity;
        this.wasFrozen = wasFrozen;
    }
}

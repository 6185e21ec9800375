using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The solid part of an object: its Rigidbody2D and the non-trigger colliders that move with it,
/// children included. Triggers (detectors, weapons, interaction zones) are not part of the body.
/// The colliders are gathered once, when the body is made.
/// </summary>
public class PhysicsBody {
    public Rigidbody2D rigidbody;

    private GameObject owner;
    private Collider2D[] colliders;
    private int defaultLayer;

    public PhysicsBody(GameObject g) {
        owner = g;
        rigidbody = g.GetComponent<Rigidbody2D>();
        defaultLayer = g.layer;

        List<Collider2D> solid = new List<Collider2D>();
        foreach (Collider2D c in g.GetComponentsInChildren<Collider2D>()) {
            // A collider under another Rigidbody2D belongs to that body, not this one.
            if (!c.isTrigger && c.attachedRigidbody == rigidbody) {
                solid.Add(c);
            }
        }
        colliders = solid.ToArray();
    }

    /// <summary>
    /// The box around every solid collider; an empty box at the object's position if it has none.
    /// </summary>
    public Bounds Bounds {
        get {
            Bounds bounds = new Bounds(owner.transform.position, Vector3.zero);
            bool first = true;
            foreach (Collider2D c in colliders) {
                if (c == null) continue;
                if (first) bounds = c.bounds;
                else bounds.Encapsulate(c.bounds);
                first = false;
            }
            return bounds;
        }
    }

    public float GravityScale {
        set { rigidbody.gravityScale = value; }
    }

    // The layer the object had when the body was made, to return to after a temporary layer.
    public int DefaultLayer {
        get { return defaultLayer; }
    }

    public void enableColliders(bool ToF) {
        foreach (Collider2D c in colliders) {
            if (c != null) c.enabled = ToF;
        }
    }

    public void ignoreCollision(Collider2D other, bool ignore) {
        foreach (Collider2D c in colliders) {
            if (c != null && other != null) Physics2D.IgnoreCollision(c, other, ignore);
        }
    }

    public void ignoreCollision(PhysicsBody other, bool ignore) {
        foreach (Collider2D c in other.colliders) {
            ignoreCollision(c, ignore);
        }
    }

    public static void ignoreCollision(Collider2D collider, PhysicsBody body, bool ignore) {
        body.ignoreCollision(collider, ignore);
    }

    public bool contains(Collider2D collider) {
        return System.Array.IndexOf(colliders, collider) >= 0;
    }
}

/*
 * Carries rigidbodies that rest in this object's trigger along with the object as it moves.
 * Trigger enter and exit events on collisionLayers add or remove residents. While at least one
 * resident is present the component stays enabled, and FixedUpdate moves each resident by the
 * distance the surface has moved since lastPosition was last recorded. LateUpdate and FixedUpdate
 * both record the current position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StickySurface : MonoBehaviour
{
    public LayerMask collisionLayers;

    private List<Rigidbody2D> residents;
    private Collider2D stickyCollider;
    private Vector3 lastPosition;

    private void Start()
    {
        lastPosition = transform.position;
        stickyCollider = GetComponent<Collider2D>();
        // Starts disabled so FixedUpdate and LateUpdate don't run while there are no residents;
        // Unity still sends trigger messages to a disabled behaviour.
        enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D incoming)
    {
        if(!collisionLayers.containsLayer(incoming.gameObject.layer))
        {
            return;
        }

        addResident(incoming);
    }

    private void OnTriggerExit2D(Collider2D outgoing)
    {
        if (!collisionLayers.containsLayer(outgoing.gameObject.layer))
        {
            return;
        }

        removeResident(outgoing);
    }

    private void FixedUpdate()
    {
        // Movement since the last physics step (or LateUpdate), so residents are moved by the same
        // delta as the surface.
        Vector3 movement = transform.position - lastPosition;
        if (movement.magnitude > 0)
        {
            foreach (Rigidbody2D rigid in residents)
            {
                // Translate moves the transform directly in world space and bypasses the physics
                // solver. Example: if the surface rose 0.1 units, each resident rises 0.1 units.
                rigid.transform.Translate(movement, Space.World);
            }
        }
        lastPosition = transform.position;
    }

    private void LateUpdate()
    {
        lastPosition = transform.position;
    }

    private void addResident(Collider2D incoming)
    {
        Rigidbody2D rigid = incoming.GetComponent<Rigidbody2D>();
        if (rigid == null)
        {
            return;
        }

        if (residents == null)
        {
            residents = new List<Rigidbody2D>(3);
        }

        if (!residents.Contains(rigid))
        {
            Debug.Log("Added resident " + rigid.gameObject);
            residents.Add(rigid);
            // LateUpdate did not run while the component was disabled, so lastPosition is
            // refreshed here to keep the next step from applying old movement.
            lastPosition = transform.position;
            enabled = true;
        }
    }

    private void removeResident(Collider2D outgoing)
    {
        Rigidbody2D rigid = outgoing.GetComponent<Rigidbody2D>();
        if (residents == null || rigid == null)
        {
            return;
        }

        int index = -1;
        // Keeps the last match; addResident's Contains check keeps at most one entry per body.
        for (int i = 0; i < residents.Count; ++i)
        {
            if (residents[i] == rigid)
            {
                index = i;
            }
        }

        if (index < 0)
        {
            return;
        }

        // A zero-distance box cast over the collider's bounds finds everything still overlapping.
        // If the body is still there, for example through another of its colliders, it stays a
        // resident.
        RaycastHit2D[] rays = Physics2D.BoxCastAll(stickyCollider.bounds.center, stickyCollider.bounds.size, 0, Vector2.zero, 0, collisionLayers);

        foreach (RaycastHit2D ray in rays)
        {
            if (ray.rigidbody == rigid)
            {
                return;
            }
        }
        

        residents.RemoveAt(index);
        Debug.Log("Removed resident " + rigid.gameObject.name);

        // Once the last resident leaves, the per-step updates stop until a new resident arrives.
        if (residents.Count < 1)
        {
            enabled = false;
        }
    }
}

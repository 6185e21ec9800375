/*
 * Lets objects tagged Player pass through this object's solid collider while they are inside one
 * of its trigger colliders, and restores collisions when they leave.
 */
using UnityEngine;

public class OneWayCollision : MonoBehaviour
{
    private Collider2D mainCollider;

    void Awake()
    {
        var cs = gameObject.GetComponents<Collider2D>();

        // With several solid colliders only the last one found is used.
        foreach (var c in cs)
        {
            if (!c.isTrigger)
            {
                mainCollider = c;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            Physics2D.IgnoreCollision(collider, mainCollider, true);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            Physics2D.IgnoreCollision(collider, mainCollider, false);
        }
    }
}

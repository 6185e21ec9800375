/*
 * On use, detaches all children, starts expiry on each listed decayedObject, and frees every child
 * rigidbody one by one in random order, with a random wait from breakInterval between them. Each
 * freed piece gets its collider enabled, moves to newLayer, becomes non-kinematic and gains a
 * DecayOnSleep set up with lifeTime and decayTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntObj_FallApart : InteractableObject_SingleState
{
    private const float lifeTime = 3.0f;
    private const float decayTime = 1.0f;

    public string newLayer;
    public Limits breakInterval;

    public GameObject[] decayedObjects;

    public override void OnInteract()
    {
        base.OnInteract();
        StartCoroutine(breakApart());
    }

    private IEnumerator breakApart()
    {
        // Gathered before DetachChildren, because the pieces leave this hierarchy once it runs.
        List<Rigidbody2D> rigidBodies = new List<Rigidbody2D>(GetComponentsInChildren<Rigidbody2D>());

        transform.DetachChildren();
        decayObjects();

        while (rigidBodies.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, rigidBodies.Count);
            Collider2D collider = rigidBodies[index].gameObject.GetComponent<Collider2D>();
            if (collider != null)
            {
                collider.enabled = true;
            }
            rigidBodies[index].gameObject.layer = LayerMask.NameToLayer(newLayer);
            rigidBodies[index].isKinematic = false;
            rigidBodies[index].gameObject.AddComponent<DecayOnSleep>().initialize(lifeTime, decayTime);
            rigidBodies.RemoveAt(index);

            yield return new WaitForSeconds(breakInterval.getRandom());
        }
    }

    private void decayObjects()
    {
        // An empty list returns early and adds no timers.
        if (decayedObjects.Length < 1) { return; }
        foreach (GameObject go in decayedObjects)
        {
            go.AddComponent<ExpirationTimer>().initialize(0, decayTime);
        }
    }
}

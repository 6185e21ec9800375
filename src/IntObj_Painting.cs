/*
 * When used, enables every non-trigger collider under this object, moves the painting to the
 * PhysicsObject layer and starts a sequence. The sequence frees the painting's hinge joints one by
 * one in random order at random intervals from hingeJointInterval. It then waits until the
 * rigidbody stops moving, waits lifeSpan seconds more and adds an expiration timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntObj_Painting : InteractableObject_SingleState
{
    private const float lifeSpan = 3.0f;
    private const float decayTime = 1.0f;

    private Limits hingeJointInterval = new Limits(0.5f, 1.5f);
    public GameObject painting;

    public override void OnInteract()
    {
        base.OnInteract();
        // Passing true includes colliders on inactive children.
        foreach (Collider2D c in GetComponentsInChildren<Collider2D>(true))
        {
            if (!c.isTrigger)
            {
                c.enabled = true;
            }
        }
        painting.layer = LayerMask.NameToLayer("PhysicsObject");
        StartCoroutine(stateScript());
    }

    private IEnumerator stateScript()
    {
        yield return StartCoroutine(disableHingeJoints(hingeJointInterval));
        yield return StartCoroutine(decayWhenStill());
    }

    private IEnumerator disableHingeJoints(Limits interval)
    {
        List<HingeJoint2D> joints = new List<HingeJoint2D>(painting.GetComponents<HingeJoint2D>());
        while (joints.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, joints.Count);
            joints[i].enabled = false;
            joints.RemoveAt(i);
            yield return new WaitForSeconds(interval.getRandom());

            // Waits one more frame after each delay before the next joint.
            yield return null;
        }
    }

    private IEnumerator decayWhenStill()
    {
        Rigidbody2D rigid_body = painting.GetComponent<Rigidbody2D>();
        // Without a rigidbody the sequence stops here and no expiration timer is added.
        if (rigid_body == null) { yield break; }
        while (rigid_body.isMoving(0))
        {
            // Polls once per physics step until isMoving(0) no longer reports movement.
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        yield return new WaitForSeconds(lifeSpan);

        painting.AddComponent<ExpirationTimer>().initialize(0, decayTime);
    }
}

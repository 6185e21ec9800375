/*
 * Moves its object along a parabola copied from a Parabola, advancing its own time each physics
 * step, and destroys the object when it enters a trigger on a listed layer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ParabolicMovement : MonoBehaviour
{
    public float speed;
    public List<string> collisionLayers;

    private Vector2 origin;
    private float pCurve;
    private float pDist;
    private float pTime;
    private float facing;
    private float xPos;
    private float yPos;

    void FixedUpdate()
    {
        xPos = speed * pTime;
        yPos = pCurve * speed * pTime * (speed * pTime - pDist);

        Vector2 nextPos = new Vector2(origin.x + xPos * facing, origin.y + yPos);
        transform.position = nextPos;

        // Inside FixedUpdate Unity's deltaTime is the fixed step.
        pTime += Time.deltaTime;
    }

    public void setValues(Parabola p, float time = -1)
    {
        origin = p.getOrigin();
        pCurve = p.getCurve();
        pDist = p.getDist();
        facing = p.getDirection();

        // The default -1 keeps the current time, so the curve can be updated each frame without
        // restarting the object.
        if (time > 0)
        {
            pTime = time;
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D col)
    {
        // An empty list means the object is never destroyed this way.
        if (collisionLayers.Count > 0 && collisionLayers.Contains(LayerMask.LayerToName(col.gameObject.layer)))
        {
            Destroy(gameObject);
        }
    }
}

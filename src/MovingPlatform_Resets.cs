using UnityEngine;

/// <summary>
/// Runs forward at the normal speed while controlled and back toward the first node at resetSpeed
/// when released, halting at either end.
/// </summary>
public class MovingPlatform_Resets : MovingPlatform
{
    public float resetSpeed;
    protected float normalSpeed;

    void Start()
    {
        // The speed set in the inspector is kept so controlOn can restore it after a reset.
        normalSpeed = speed;
    }

    public override void OnReachNode()
    { 
        // Checked before base advances the index, so this is the node just reached.
        if (currentTravelIndex <= 0 || currentTravelIndex >= travelPoints.Count - 1)
        {
            isMoving = false;
        }

        base.OnReachNode();
    }

    public override void controlOn()
	{
        base.controlOn();

        travelDirection = 1;

        // Unless resting on node 0, the target is stepped once forward so the platform turns
        // around, for example from target 0 to 1.
        if ((Vector2)transform.position != (Vector2)travelPoints[0].position)
        {
            nextTravelIndex();
        }
        
        speed = normalSpeed;

        // Set after base.controlOn, so the platform moves whatever that toggle left.
        isMoving = true;
    }

    public override void controlOff()
    {
        speed = resetSpeed;
        travelDirection = -1;
            
        // The same turnaround toward the first node, skipped when already resting on the last
        // node.
        if ((Vector2)transform.position != (Vector2)travelPoints[travelPoints.Count - 1].position)
        {
            nextTravelIndex();
        }
            
        isMoving = true;
    }
}

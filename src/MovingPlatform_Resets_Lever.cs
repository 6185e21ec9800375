using UnityEngine;

/// <summary>
/// Keeps moving through nodes after a reset, using the normal speed forward and resetSpeed
/// backward, and stays stopped only when its new target is index 1.
/// </summary>
public class MovingPlatform_Resets_Lever : MovingPlatform_Resets
{
    public override void OnReachNode()
    {
        base.OnReachNode();

        if (travelDirection > 0)
        {
            speed = normalSpeed;
        }
        else
        {
            speed = resetSpeed;
        }

        // Overrides the stop that the base applies at the end nodes.
        if (currentTravelIndex != 1)
        {
            isMoving = true;
        }
	}
}

using UnityEngine;

/// <summary>
/// Stops at every node it reaches, and a control signal always starts it rather than toggling it.
/// </summary>
public class MovingPlatform_Elevator : MovingPlatform
{
	public override void OnReachNode()
	{
		base.OnReachNode();
		isMoving = false;
    }
    
    public override void controlOn()
    {

        isMoving = true;
    }

    public override void controlOff()
    {
        isMoving = startsOn;
    }
}

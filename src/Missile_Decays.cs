/*
 * Starts a timed removal, through an ExpirationTimer lasting decayTime, once the rigidbody has
 * slept for decayDelay seconds in a row.
 */
using UnityEngine;

public class Missile_Decays : Missile
{
    public float decayDelay;
    public float decayTime;

    private bool isDecaying = false;
    
    private float sleepTime = 0f;

    protected override void OnPhysics()
    {
        base.OnPhysics();

        if (rigid_body.IsSleeping() && !isDecaying)
        {
            sleepTime += Time.fixedDeltaTime;

            if (sleepTime >= decayDelay)
            {
                gameObject.AddComponent<ExpirationTimer>().initialize(0.0f, decayTime);

                isDecaying = true;
            }
        }
        else
        {
            // Any step with the body awake restarts the count.
            sleepTime = 0.0f;
        }
    }
}

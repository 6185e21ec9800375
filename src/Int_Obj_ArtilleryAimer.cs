/*
 * While in use, turns each aiming body about z by sensitivity degrees per second times the
 * vertical axis, clamped between angleLimits; Submit ends use.
 */
using UnityEngine;

public class Int_Obj_ArtilleryAimer : InteractableObject_UseState 
{
    public Transform[] aimingBodies;
    public  Limits      angleLimits;
    public  float       sensitivity;

    protected override void OnUsedUpdate()
    {
        // Exit quickly if a button is pressed
        if (Input.GetButtonDown("Submit"))
        {
            setUsedState(false);
        }

        // Rotate the cannons
        foreach (Transform t in aimingBodies)
        {
            // The clamp compares quaternion z, the sine of half the angle (0.259 at 30 degrees),
            // which keeps angles in order only between -180 and 180.
            t.Rotate(0, 0, sensitivity * Time.deltaTime * Input.GetAxis("Vertical"));

            // Keep within our limits!
            if (t.localRotation.z > getMaxAngle().z)
                t.localRotation = getMaxAngle();
            else if (t.localRotation.z < getMinAngle().z)
                t.localRotation = getMinAngle();
        }
    }
    
    Quaternion getMinAngle()
    {
        return Quaternion.AngleAxis(angleLimits.min, Vector3.forward);
    }

    Quaternion getMaxAngle()
    {
        return Quaternion.AngleAxis(angleLimits.max, Vector3.forward);
    }
}

/*
 * Adds wall-slide and hanging animator states to a player actor. While wall sliding, it keeps a
 * saved wall-slide effect alive only when the player is airborne and moving vertically.
 */
using UnityEngine;

public class Actor_Player : Actor {
    // Constants.
    // --- Effects.
    private const string vfx_wallslide          = "vfx_wallslide";

    // --- Animation variables/parameters.
    private const string animBool_wallSliding   = "isWallAdjacent";
    private const string animBool_hanging       = "isHanging";


    // Serialized Fields.
    [SerializeField]                private Transform               wallslide_point;

    // Private subroutines.
    private void beginWallSlide () {
        setAnimatorBool(animBool_wallSliding, true);

        // The saved name is the instance ID joined with the effect name, so an ID of 42 gives
        // "42vfx_wallslide" and each actor's effect stays separate.
        if (!effectExists(GetInstanceID() + vfx_wallslide) && IsAirborne) {
            // Because IsWallSliding may be set true again and again, each call can spawn the
            // effect once vertical motion starts, or remove it once the player lands or stops
            // moving vertically.
            if (Player._Rigidbody.velocity.y != 0)
                playEffectSaved(GetInstanceID() + vfx_wallslide, vfx_wallslide, wallslide_point, wallslide_point.position);
        }

        else if (effectExists(GetInstanceID() + vfx_wallslide))
            if (!IsAirborne || Player._Rigidbody.velocity.y == 0)
                destroyEffect(GetInstanceID() + vfx_wallslide);

    }

    private void endWallSlide () {
        setAnimatorBool(animBool_wallSliding, false);

        // Ending clears the animator bool and destroys the saved effect if it is still alive.
        if (effectExists(GetInstanceID() + vfx_wallslide))
            destroyEffect(GetInstanceID() + vfx_wallslide);
    }

    // Animator variable properties.
    public bool IsWallSliding {
        get {
            return anim.GetBool(animBool_wallSliding);
        }

        set {
            if (value)
                beginWallSlide();

            else
                endWallSlide();
        }
    }

    public bool IsHanging {
        get {
            return anim.GetBool(animBool_hanging);
        }

        set {
            // Unlike the base helpers, this writes the bool straight to the Animator without
            // muting warnings.
            anim.SetBool(animBool_hanging, value);
        }
    }
}

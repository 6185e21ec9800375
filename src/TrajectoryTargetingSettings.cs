using UnityEngine;

/// <summary>
/// Serializable preset copied onto a TrajectoryTargeting component by loadTo.
/// </summary>
[System.Serializable]
public class TrajectoryTargetingSettings : ProjectileTargetingSettings
{
    //How gravity affects to projectile over time (same as Physics2D.gravity)
    public float gravity;
    //How fast the projectile moves generally, based on mouse movement
    public Limits velocityLimits;
    //How much mouse movement affects the projectile velocity.
    public float targetingPrecision;
    //The length of the projectile's travel line (Lower is more precise, but less performant).
    public float arcPrecision;

    //How long of the projectile's collision point is cached before being recalculacted
    //*!Greater values cause the particles' position to lag behind the trajectory line's positon!*/
    public Timer collisionUpdate;

    public TrajectoryTargetingSettings()
    {

    }

    public void loadTo(TrajectoryTargeting component)
    {
        base.loadTo(component);

        component.gravity = gravity;
        // Fresh Limits and Timer objects, so components do not share mutable state with this
        // preset or with each other.
        component.velocityLimits = new Limits(velocityLimits);
        component.targetingPrecision = targetingPrecision;
        component.arcPrecision = arcPrecision;
        // Only the duration is copied; the new timer starts inactive.
        component.collisionUpdate = new Timer(collisionUpdate.time);
    }
}

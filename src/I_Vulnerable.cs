/*
 * A contract for taking Damage from a source GameObject and exposing a Transform.
 */
using UnityEngine;

public interface I_Vulnerable
{
    void takeDamage(Damage damage, GameObject source);

    Transform getTransform();
}

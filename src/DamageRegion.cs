/*
 * Trigger region that damages each I_Vulnerable on layerMask for every physics step it stays
 * inside, writing the region's position into the damage before each hit.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class DamageRegion : MonoBehaviour {
    public LayerMask layerMask;
    public Damage damage;

    protected virtual void OnHit(I_Vulnerable v) {
        if (v != null) {
            damage.position = transform.position;
            v.takeDamage(damage, gameObject);
        }
    }

    protected void OnTriggerStay2D(Collider2D col) { // could prove troublesome with trigger enter only
        if (!layerMask.containsLayer(col.gameObject.layer)) {
            return;
        }
        OnHit(col.gameObject.GetComponent<I_Vulnerable>());
    }
}

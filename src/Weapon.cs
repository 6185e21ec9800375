using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An actor's weapon. It sits on the Actor's object so the attack clip's animation events reach
/// it there, directly or through Actor.sendAnimationMessage: "startAttack" opens the attack window
/// and "endAttack" closes it. While the window is open the trigger collider on this object strikes
/// each I_Vulnerable it touches once; an attack that carries a missile fires it at MissileTarget
/// instead. A hidden weapon neither shows nor hits.
/// </summary>
public class Weapon : MonoBehaviour {
    // The weapon as drawn, switched off while hidden.
    [SerializeField] private Renderer graphic;

    private Attack attack;
    private Damage damage;
    private Rigidbody2D missileTarget;

    private Combatant owner;
    private Actor actor;
    private Collider2D hitbox;
    private List<I_Vulnerable> struck = new List<I_Vulnerable>();

    private bool attacking;
    private bool hidden;
    private bool ignoreCollision;

    void Awake() {
        owner = GetComponentInParent<Combatant>();
        actor = GetComponentInParent<Actor>();
        hitbox = Utils.findTriggerCollider(gameObject);
        updateHitbox();
    }

    // Readies an attack; its damage is copied so changes made during the swing stay on the weapon.
    public void load(Attack a) {
        attack = a;
        damage = new Damage(a.damage);
    }

    public Damage Damage {
        get { return damage; }
        set { damage = value; }
    }

    public Rigidbody2D MissileTarget {
        set { missileTarget = value; }
    }

    // Set while the wielder is hidden, so the weapon stops striking without being put away.
    public bool IgnoreCollision {
        set {
            ignoreCollision = value;
            updateHitbox();
        }
    }

    public void hide(bool ToF) {
        hidden = ToF;
        if (graphic != null) graphic.enabled = !ToF;
        updateHitbox();
    }

    public bool isHidden() {
        return hidden;
    }

    // Animation event: the swing reaches the frames that hit.
    void startAttack() {
        if (hidden || damage == null) return;
        struck.Clear();
        if (attack.missile != null) {
            fireMissile();
        } else {
            attacking = true;
            updateHitbox();
        }
    }

    // Animation event at the end of the swing; also called when the wielder dies.
    public void endAttack() {
        attacking = false;
        struck.Clear();
        updateHitbox();
    }

    void updateHitbox() {
        if (hitbox != null) hitbox.enabled = attacking && !hidden && !ignoreCollision;
    }

    void OnTriggerEnter2D(Collider2D incoming) {
        strike(incoming);
    }

    // Catches targets already inside when the window opened.
    void OnTriggerStay2D(Collider2D incoming) {
        strike(incoming);
    }

    void strike(Collider2D incoming) {
        // Trigger messages also reach a disabled behaviour, so the window is checked here as well.
        if (!attacking || hidden || ignoreCollision) return;

        I_Vulnerable v = incoming.GetComponent<I_Vulnerable>();
        if (v == null || (object)v == owner || struck.Contains(v)) return;
        struck.Add(v);

        // Each target gets its own copy: Combatant.takeDamage runs the OnHit handlers first and then
        // clears them, and a backstab's multiplier must not stay on the weapon's damage.
        Damage hit = new Damage(damage);
        hit.position = owner != null ? owner.rigid_body.worldCenterOfMass : (Vector2)transform.position;
        v.takeDamage(hit, owner != null ? owner.gameObject : gameObject);
    }

    void fireMissile() {
        Vector2 origin = actor != null ? actor.HandFront.position : transform.position;
        // Without a target the missile flies straight ahead.
        float angle = missileTarget != null ? Utils.lineAngle(origin, missileTarget.worldCenterOfMass)
                                            : (transform.lossyFacing().x > 0 ? 0f : 180f);
        GameObject m = Instantiate(attack.missile, origin, Quaternion.Euler(0, 0, angle));

        GameObject source = owner != null ? owner.gameObject : gameObject;
        Missile missile = m.GetComponent<Missile>();
        if (missile != null) {
            // The shooter's own layer is ignored, so a guard's missile passes its fellow guards.
            missile.initialize(damage, source, 1 << source.layer);
        }
        if (owner != null) {
            foreach (Collider2D c in m.GetComponentsInChildren<Collider2D>()) {
                owner.physics_body.ignoreCollision(c, true);
            }
        }
    }
}

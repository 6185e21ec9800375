/*
 * Falling-block trap driven by a three-value movement state. Update starts a fall when the block
 * sits idle at its origin and a victim is flagged nearby. FixedUpdate moves it to fallPoint, plays
 * the hit sound, and after riseDelay sets it rising back to origin, where it idles again.
 * Proximity changes only through the public setters. While falling, anything on collisionLayers
 * that implements I_Vulnerable and is struck by the collider's underside takes crushDamage.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider2D))]
public class CrushingTrap : MonoBehaviour {
    public int crushDamage = 500;

    public LayerMask collisionLayers;

    public float fallingSpeed;
    public float risingSpeed;

    public float riseDelay = 1;
    public Transform fallPoint;

    bool victim_in_proximity;
    MovementType movementState;
    Vector2 origin;

    Collider2D physicsCollider;
    AudioSource ground_hit_sound;

    void Awake () {
        origin = transform.position;
        physicsCollider = Utils.findPhysicsCollider(gameObject);
        ground_hit_sound = gameObject.GetComponent<AudioSource>();
    }

    public void setVictimProximityTrue() {
        setVictimProximity(true);
    }

    public void setVictimProximityFalse() {
        setVictimProximity(false);
    }

    public void setVictimProximity(bool ToF) {
        victim_in_proximity = ToF;
    }

    void OnCollisionEnter2D (Collision2D col) {
        if (!collisionLayers.containsLayer(col.gameObject.layer)) {
            return;
        }
        I_Vulnerable v;
        // Collision2D stores every point we've touched
        // If our collider is touching multiple points
        // (because it is fitting against corners, etc),
        // we might get misleading results based on "newest" collision
        // The safest way to know what is guaranteed to happen:
        Vector2 collisionPoint = col.contacts[0].point;
        if ((v = col.gameObject.GetComponent<I_Vulnerable>()) != null) {
            if (movementState == MovementType.Falling && isColliderBottom(physicsCollider, collisionPoint)) {
                v.takeDamage(new Damage(crushDamage, 0f, physicsCollider.bounds.center), gameObject);
            }
        }
    }

    /// <summary>
    /// A contact counts as the bottom when it lies within 0.3 units of the collider's lowest y, so
    /// side or top contacts deal no damage.
    /// </summary>
    bool isColliderBottom(Collider2D thisCollider, Vector2 collisionPoint) {
        float distToBottom = Mathf.Abs(collisionPoint.y - thisCollider.bounds.min.y);
        return distToBottom < 0.3f;
    }

    IEnumerator switchToMovementState(MovementType state, float delay) {
        yield return new WaitForSeconds(delay);
        movementState = state;
    }

    /// <summary>
    /// This is called from FixedUpdate, where Time.deltaTime equals the fixed step, so speeds are
    /// in units per second.
    /// </summary>
    void singleFrameMovement(float speed, Vector2 destination) {
        transform.position = Vector2.MoveTowards(transform.position, destination, speed * Time.deltaTime);
    }

    void Update() {
        // During riseDelay the state is None but the block sits at fallPoint, so the origin check
        // stops it from falling again before it has risen.
        if (movementState == MovementType.None 
            && ((Vector2)transform.position) == origin
            && victim_in_proximity) {
            movementState = MovementType.Falling;
        }
    }
    
    void FixedUpdate() {
        if (movementState == MovementType.Rising) {
            singleFrameMovement(risingSpeed, origin);
            if (((Vector2)transform.position) == origin) {
                movementState = MovementType.None;
            }
        } else if (movementState == MovementType.Falling && fallPoint != null) {
            singleFrameMovement(fallingSpeed, fallPoint.position);
            if ((Vector2)transform.position == (Vector2)fallPoint.position) {
                movementState = MovementType.None;
                if (ground_hit_sound != null) {
                    ground_hit_sound.Play();
                }
                // The state stays None until the coroutine switches it to Rising after riseDelay
                // seconds.
                StartCoroutine(switchToMovementState(MovementType.Rising, riseDelay));
            }
        }
    }

    enum MovementType {
        None,
        Falling,
        Rising
    }
}

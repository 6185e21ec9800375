/*
 * Lets the player push a box and, on an interact press while in contact, briefly pass through it
 * while it is nudged. Contact counts only when a collider on the Player layer touches within an
 * angle window around the box's left or right side while the player faces the box; it then raises
 * Player.main.IsPushing, which is cleared on exit or when disabled outside of loading or quitting.
 */
using System.Collections;
using UnityEngine;

public class PushableObject : MonoBehaviour {
    public float angleBuffer = 75;
    public float ignoreCollisionTime = .6f;
    public Vector2 nudgeStrength = new Vector2(200, 100); //nudge object when pushing in the exact opposite direction

    private bool inContact = false;
    private float lastIgnoreCollision = 0;
    private Collider2D physicsCollider;
    private Rigidbody2D RB;
    private bool isPushable = true;

    private void Awake() {
        physicsCollider = getPhysicsCollider();
        RB = gameObject.GetComponent<Rigidbody2D>();
    }

    private void Update() {
        if (inContact && ignoreCollisionTime > 0 && InputManager.InteractDown()) {
            Player._PhysicsBody.ignoreCollision(physicsCollider, true); //works because this objects collider colliders with Players top collider
            // The coroutine restores collision after ignoreCollisionTime, and clearing inContact
            // makes one press start only one cycle.
            StartCoroutine(Timer_ignoreCollision(Player._PhysicsBody));
            NudgeTowards(Player._Rigidbody.worldCenterOfMass);
            
            inContact = false;
        }
    }

    //ignoring physics collisions is so that the player sprite has a cleaner animation when you attack into a pushable box.
    IEnumerator Timer_ignoreCollision(PhysicsBody playerCollider) {
        yield return new WaitForSeconds(ignoreCollisionTime);
        playerCollider.ignoreCollision(physicsCollider, false);
    }

    void NudgeTowards(Vector2 position) {
        // Scaling by mass cancels the mass in AddForce, so every box gets the same velocity
        // change; e.g. mass 2 gives a force of (400, 200).
        Vector2 nudgeVec = Vector2.Scale(nudgeStrength, new Vector2(RB.mass, RB.mass));

        // The x sign flips when the box lies right of the point, so the push heads toward it,
        // while y always lifts.
        if (transform.position.x > position.x) {
            nudgeVec.x *= -1;
        }
        RB.AddForce(nudgeVec);
    }

    private void OnCollisionStay2D(Collision2D col) {
        if(!gameObject.activeInHierarchy) { //to fix OnDisable OnCollisionStay2D recursion bug
            return;
        }
        if (col.gameObject.layer == LayerMask.NameToLayer("Player") && isPushable && isInAngleRange(col.collider) && playerFacingThis(col.collider.transform)) {
            inContact = true;
            Player.main.IsPushing = true;
        }
    }

    private void OnCollisionExit2D(Collision2D col) {
        if (col.gameObject.layer == LayerMask.NameToLayer("Player")) {
            inContact = false;
            Player.main.IsPushing = false;
        }
    }

    private void OnDisable() {
        if (!LevelManager.isLoadingOrQuitting && inContact) {
            inContact = false;
            if (Player.main != null) {
                Debug.Log("NoPushing");
                Player.main.IsPushing = false;
            }
        }
    }

    Collider2D getPhysicsCollider() {
        Collider2D[] colliders = gameObject.GetComponents<Collider2D>();
        for (int i = 0; i < colliders.Length; i++) {
            if (!colliders[i].isTrigger) {
                return colliders[i];
            }
        }
        return null;
    }

    Vector2 getColliderCenterPoint() {
        if (physicsCollider == null) {
            return transform.position;
        }
        return physicsCollider.bounds.center;
    }

    bool isInAngleRange(Collider2D playerCollider) {
        Vector2 boxCenter = physicsCollider.bounds.center;

        // With the default buffer of 75 the window is 37.5 degrees either side: a player directly
        // right gives angle 0 and passes, one on top gives 90 and fails, and one on the left
        // passes above 142.5.
        float ab = angleBuffer * .5f; // "angle buffer"
        float angle = Mathf.Abs(getAngle(playerCollider.bounds.center));

        float sideAngle = (playerCollider.bounds.center.x > boxCenter.x) ? 0 : 180;
        if (angle > sideAngle - ab && angle < sideAngle + ab) {
            return true;
        }
        return false;
    }

    /// <summary>
    ///  returns if the playerTransform's facing direction (it's sign) equals the direction from this object to the player
    /// </summary>
    /// <param name="playerTransform"></param>
    /// <returns></returns>
    bool playerFacingThis(Transform playerTransform) {
        // Mathf.Sign returns 1 for zero, so a player at the same x counts as facing the box only
        // when its x scale is positive.
        return Mathf.Sign(playerTransform.localScale.x) == Mathf.Sign(transform.position.x - playerTransform.position.x);
    }

    float getAngle(Vector2 toPoint) {
        Vector2 boxCenter = getColliderCenterPoint();
        float angle = Mathf.Rad2Deg * Mathf.Atan2(toPoint.y - boxCenter.y, toPoint.x - boxCenter.x);
        return angle; //returns angle between 0-180 or -180-0
    }
}

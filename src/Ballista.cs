using UnityEngine;
using System.Collections;

// Manage the Ballista.
public class Ballista : MonoBehaviour, Controllable {
    // Constants.
    private const string USE_ANIMATION = "use";
    private const string RESET_ANIMATION = "unuse";

	// Serialized Fields.
	public SpawnedPrefab				missile;
	public float						speed;
	public float						cooldownTime;

    public AnimationClip                resetAnimation;

    public Transform                    pivotPoint;
    public Transform                    weaponPoint;

    // Private components.
    private Animator                    anim;

    // Private fields.
    private Timer                       cooldown;
    private bool                        canShoot = true;

	// Use this for initialization.
	void Awake () {
        anim = GetComponentInChildren<Animator>();
        // The timer is built in Awake from the Inspector value, so changing cooldownTime later at
        // runtime has no effect.
        cooldown = new Timer(cooldownTime);
	}

    // Fire projectile in the direction of weaponPoint from pivotPoint.
    public void fireMissile () {
        // Abort if not ready to shoot.
        if (!canShoot)
            return;
        
        // Prevent more firing.
        canShoot = false;

        // Compute angle between weapon and pivot points.
        float theta = Mathf.Rad2Deg * Mathf.Atan2(
            weaponPoint.position.y - pivotPoint.position.y,
            weaponPoint.position.x - pivotPoint.position.x);

        // Spawn projectile.
        GameObject spawned = missile.spawn(weaponPoint.position, Quaternion.Euler(0, 0, theta));

        // Ignore collision between the new spawn and the ballista.
        Collider2D[] sources = gameObject.GetComponentsInChildren<Collider2D>();
        Collider2D[] projectiles = spawned.GetComponentsInChildren<Collider2D>();
        // Every ballista collider ignores every missile collider, so the projectile does not hit
        // its own launcher as it spawns.
        foreach (Collider2D source in sources) {
            foreach (Collider2D projectile in projectiles) {
                Physics2D.IgnoreCollision(source, projectile);
            }
        }

        // Fire projectile.
        spawned.GetComponent<Rigidbody2D>().velocity = new Vector2(
            Mathf.Cos(theta * Mathf.Deg2Rad) * speed,
            Mathf.Sin(theta * Mathf.Deg2Rad) * speed);

        // Play animation.
        anim.SetTrigger(USE_ANIMATION);

        // Begin cooldown enforcer.
        StartCoroutine(reset());
    }

    // Call to to enable firing from the ballista.
    private IEnumerator reset () {
        // Wait for the cooldown period to expire.
        yield return StartCoroutine(cooldown.startTimerAsCoroutine());

        // Play the resetting animation.
        anim.SetTrigger(RESET_ANIMATION);

        // Wait until the reset animation has finished.
        // Then, the ballista can be fired.
        yield return new WaitForSeconds(resetAnimation.length);
        canShoot = true;
    }


    // Controllable interface methods.
    public void controlOn () {
        // Fire ballsita.
        fireMissile();
    }

    public void controlOff () { }
}

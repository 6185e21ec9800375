/*
 * Launches a rigidbody projectile along its facing, holds off gravity until a timer ends, spins it
 * each physics step and deals its Damage to any I_Vulnerable it hits. initialize copies the Damage
 * and sets the source and ignored layers; Start applies the launch impulse. Subclasses change
 * behaviour through OnStart, OnPhysics and OnDeath.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Missile : MonoBehaviour
{
    public Damage damage;
    public float birthSpeed;
    public bool selfDestructs;
    public bool destroyOnTerrain;
    public float minVelocity;
    public float rotationSpeed;
    public Timer gravityDelay;

    protected GameObject source;
    protected Rigidbody2D rigid_body;
    protected Collider2D missileCollider;
    protected LayerMask ignoredLayers = 0;
    float normalGravity;

    private void Awake()
    {
        rigid_body = GetComponent<Rigidbody2D>();
        missileCollider = GetComponent<Collider2D>();
        // The inspector gravity is kept so OnPhysics can restore it once gravityDelay ends; until
        // then the missile flies straight.
        normalGravity = rigid_body.gravityScale;
        // A launcher that hands no source leaves the missile as its own source.
        source = gameObject;
        rigid_body.gravityScale = 0f;
        gravityDelay.startTimer();
    }

    void Start()
    {
        OnStart();
    }

    public void initialize(Damage d, GameObject src, LayerMask ignored)
    {
        damage = new Damage(d);
        source = src;
        ignoredLayers = ignored;
    }

    protected virtual void OnStart()
    {
        // Example: a rotation of 0° gives (birthSpeed, 0), and 90° gives (0, birthSpeed).
        float rad = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        Vector2 force = new Vector2(Mathf.Cos(rad) * birthSpeed, Mathf.Sin(rad) * birthSpeed);
        // eulerAngles.z runs from 0 to 360. Only a missile facing left (between 90° and 270°) flips
        // the sprite vertically, so it is not drawn upside down.
        if (transform.rotation.eulerAngles.z > 90f && transform.rotation.eulerAngles.z < 270f)
        {
            Vector3 s = transform.localScale;
            s.y *= -1f;
            transform.localScale = s;
        }

        rigid_body.AddForce(force, ForceMode2D.Impulse);
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        // minVelocity is compared with the relative speed of both bodies, not with the missile's
        // own speed.
        if (collision.relativeVelocity.magnitude < minVelocity || rigid_body.IsSleeping()
         || ignoredLayers.containsLayer(collision.collider.gameObject.layer))
            return;

        if (destroyOnTerrain)
        {
            OnDeath();
            // Destroy takes effect at the end of the frame, so the damage step below still runs
            // for this hit.
            Destroy(this.gameObject);
        }

        I_Vulnerable vul = collision.collider.GetComponent<I_Vulnerable>();
        if (vul != null)
        {
            // The Damage is stamped with the missile's centre of mass as its hit position.
            damage.position = rigid_body.worldCenterOfMass;
            vul.takeDamage(damage, source);

            // Already dead if it died on contact above, so it dies only once.
            if (selfDestructs && !destroyOnTerrain)
            {
                OnDeath();
                Destroy(this.gameObject);
            }
        }
    }

    private void FixedUpdate()
    {
        OnPhysics();
    }

    protected virtual void OnPhysics()
    {
        Vector3 rotation = transform.rotation.eulerAngles;
        rotation.z += rotationSpeed * Time.fixedDeltaTime;
        transform.rotation = Quaternion.Euler(rotation);
        // A gravityScale still at 0 shows gravity has not been restored yet, so the swap happens
        // once.
        if (!gravityDelay.isActive() && rigid_body.gravityScale == 0f)
            rigid_body.gravityScale = normalGravity;
    }

    protected virtual void OnDeath()
    {
    }

    public GameObject Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }
}

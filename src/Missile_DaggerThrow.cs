/*
 * Lodges a thrown dagger in a Character it hits fast enough, holds it there for the hit-stun time,
 * then lets it drop. OnCollisionEnter2D picks the hit and calls stickToTransform, which freezes
 * the body and stores the hit point in the target's local space. OnPhysics keeps the dagger on
 * that point every physics step. Update calls OnStunEnd once stickTimer runs out, and OnStunEnd
 * alerts a guard target, restores physics and removes the helper made when sticking.
 */
using UnityEngine;

public class Missile_DaggerThrow : Missile
{
    public ParticleSystem shadowParticles;
    public ParticleSystem particleDeath;
    public ParticleSystem blood;
    public GameObject stunEffect;
    public float stickFudge;
    public float returnChannelTime;
    private bool stunned = false;
    private IntObj_DaggerThrow interactableComponent;
    private Timer stickTimer = new Timer(0);
    private Transform parentTransform;
    /// <summary>
    /// Velocity from the latest OnPhysics call, used for the stick direction because the collision
    /// may already have changed the live velocity.
    /// </summary>
    private Vector2 lastVelocity;
    /// <summary>
    /// Stick point in the target's local space, so the dagger follows the target as it moves, turns
    /// or flips.
    /// </summary>
    private Vector2 hitPosition;

    private Vector2 birthPosition;
    private Timer returnDelay = new Timer(1);

    protected override void OnStart()
    {
        base.OnStart();

        interactableComponent = GetComponentInChildren<IntObj_DaggerThrow>();
        birthPosition = transform.position;

        returnDelay.startTimer();
    }

    protected override void OnCollisionEnter2D(Collision2D collision)
    {
        destroyParticles();

        var character = collision.collider.GetComponent<Character>();

        if (character != null)
        {
            // Slower hits, or hits while the body sleeps, skip sticking and get only the base
            // handling.
            if (collision.relativeVelocity.magnitude >= minVelocity && rigid_body.IsAwake())
            {
                var _stunEffect = Instantiate(stunEffect, character.rigid_body.worldCenterOfMass, stunEffect.transform.rotation);

                _stunEffect.transform.parent = character.transform;

                blood.Play();

                stickToTransform(character.transform);
                // Update ends the stun when this hitStun-long timer stops.
                stickTimer.startTimer(damage.hitStun);
                stunned = true;

                PlayerAbility_DaggerThrow.main.resetCooldown = false;
            }
        }

        base.OnCollisionEnter2D(collision);
    }

    public void destroyParticles()
    {
        if (shadowParticles.emission.enabled)
        {
            shadowParticles.emissionEnabled(false);
            particleDeath.Play();
        }
    }

    private void stickToTransform(Transform t)
    {
        parentTransform = t;

        // Pushes the dagger further along its flight line by stickFudge; for lastVelocity (3, 4)
        // and stickFudge 0.5 the offset is (0.3, 0.4).
        float angle = Mathf.Atan2(lastVelocity.y, lastVelocity.x);

        Vector3 extraPosition = new Vector3(Mathf.Cos(angle) * stickFudge, Mathf.Sin(angle) * stickFudge, 0);
        transform.position = new Vector3(transform.position.x + extraPosition.x, transform.position.y + extraPosition.y, transform.position.z);

        hitPosition = t.InverseTransformPoint(transform.position);

        // With the body kinematic and its collider off, only OnPhysics places the dagger until
        // OnStunEnd undoes these steps.
        rigid_body.velocity = Vector2.zero;
        rigid_body.angularVelocity = 0;
        rigid_body.isKinematic = true;
        missileCollider.enabled = false;

        interactableComponent.createHelper(t);
    }

    private void Update()
    {
        if (!stickTimer.isActive() && stunned)
        {
            OnStunEnd();
        }
    }

    protected override void OnPhysics()
    {
        base.OnPhysics();

        lastVelocity = rigid_body.velocity;

        if (parentTransform != null)
        {
            transform.position = parentTransform.TransformPoint(hitPosition);

            Vector3 scale = transform.localScale;
            // Keeps the scale's size but gives x the opposite sign to the target's, so a target
            // with x scale -1 gives the dagger a positive x scale.
            scale.x = Mathf.Abs(scale.x) * -Mathf.Sign(parentTransform.localScale.x);

            transform.localScale = scale;
        }
    }

    /// <summary>
    /// A foe destroyed during the stun leaves no one to alert or to keep apart from; the dagger
    /// still drops.
    /// </summary>
    public void OnStunEnd()
    {
        stunned = false;

        var parentAI = parentTransform != null ? parentTransform.gameObject.GetComponent<GuardAI>() : null;
        if (parentAI != null)
        {
            // alert the AI based on the position this missile was spawned
            parentAI.tryAlert(birthPosition, 3f);
        }

        missileCollider.enabled = true;
        // The target's solid colliders are set to ignore the re-enabled collider, so the falling
        // dagger does not hit the same character again.
        foreach (Collider2D c in parentTransform != null ? parentTransform.GetComponentsInChildren<Collider2D>() : new Collider2D[0])
        {
            if (!c.isTrigger)
            {
                Physics2D.IgnoreCollision(c, missileCollider);
            }
        }

        rigid_body.isKinematic = false;

        parentTransform = null;
        interactableComponent.destroyHelper();
    }
}

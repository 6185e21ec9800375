using UnityEngine;

public class MagicShield : MonoBehaviour, I_Vulnerable
{
    /* CONSTANTS */
    private const string DEFLECT_ANIM_TRIG = "Deflect";

    /* INITIAL VALUES */
    public Combatant host;
    public LayerMask deflected;
    public float deflectionForce;   
    public SoundEffect hitSound;

    /* PRIVATE DATA */
    Animator animator;
    Timer animBlocker = new Timer(0.1f);

    /* MESSAGES */
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        // Find the combatant in the parent chain of the shield.
        if (host == null)
            host = GetComponentInParent<Combatant>();
    }

    void Update()
    {
        // With no host in the parent chain the shield stays inert.
        if (host == null)
            return;

        // Re-asserted every frame so the wearer stays immune for as long as the shield is enabled;
        // OnDisable clears it.
        if (!host.IsInvulnerable) // need to make sure that it's set...
            host.IsInvulnerable = true;

        // As a direct child the shield already moves with its host.
        if (host.transform != transform.parent)
            // update the shield's physical position (in some cases the host may move away from the original parent)
            transform.position = host.rigid_body.worldCenterOfMass;
    }

    void OnDisable()
    {
        if( host != null )
            // Turn off host invulnerability whenever the shield disables.
            host.IsInvulnerable = false;
    }

    /* I_VULNERABLE IMPLEMENTATION */
    public Transform getTransform() { return transform; }

    // NOTE: This is _not_ how you should implement this for typical weapon damage.
    public void takeDamage(Damage damage, GameObject source)
    {
        // Treat "taking damage" as a deflection.
        deflect(source.GetComponent<Rigidbody2D>());
    }

    /* COLLISION */
    void OnTriggerEnter2D(Collider2D incoming)
    {
        if (deflected.containsLayer(incoming.gameObject.layer))
            deflect( incoming.GetComponent<Rigidbody2D>() );
    }

    private void deflect( Rigidbody2D rb )
    {
        // Colliders without a Rigidbody2D get no push, animation or sound.
        if (rb == null) return;

        rb.velocity = Vector2.zero; // zero out velocity, otherwise it just moves backward.        
        rb.addForceFromPosition(deflectionForce, transform.position);

        // The timer limits the trigger to once per 0.1 s; the sound still plays on every
        // deflection.
        if (animator != null && !animBlocker.isActive())
        {
            animator.SetTrigger(DEFLECT_ANIM_TRIG);
            animBlocker.startTimer();
        }

        playSound();
    }

    private void playSound()
    {
        if (hitSound != null)
            hitSound.Play(transform);
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Gem that reacts only to damage. Each hit advances its state, fades the gem and glow to that
/// state's colors, plays particles and interacts with otherEffects.
/// </summary>
public class IntObj_TriggerGem : IntObj_Controller, I_Vulnerable, SaveableComponent
{
    public  InteractableObject[]    otherEffects;

    public  SpriteRenderer      gem;
    public  SpriteRenderer      glow;

    public Color[]              gemColors;
    public Color[]              glowColors;

    private bool                wasHit;         // Has the player struck me?
    private ParticleSystem      partSys;

    private void Awake()
    {
        partSys = GetComponentInChildren<ParticleSystem>();
        // Color is applied in Awake, so the serialized starting state shows from the first frame.
        setGemColor( currentStateNum );
    }

    protected override void Start()
    {
        base.Start();

        // Player collides too much with the gem so we need to ignore some collisions
        Collider2D[] childColliders = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D c in childColliders)
        {
            // Only solid colliders ignore the player. Trigger colliders keep reporting overlaps.
            if (!c.isTrigger)
                PhysicsBody.ignoreCollision(c, Player._PhysicsBody, true);
        }
    }
    
    public Transform getTransform() { return transform; }

    public void takeDamage(Damage damage, GameObject source)
    {
        // wasHit is true only during this call, so interactionConditions passes only for
        // damage-driven interaction. Any other interact() call is refused.
        wasHit = true;
        interact(source);
        wasHit = false;

        // Add force to the selected body, even if it's not the thing that was intersected
        // Hack to make tiles fall
        Rigidbody2D target = GetComponent<Rigidbody2D>();
        // Force is applied even when the interaction was refused. GetComponent looks only on this
        // object, not its children.
        if (target != null) 
            target.addForceFromPosition(damage.force, damage.position);
    }

    public override bool interactionConditions()
    {
        if ( !wasHit )
            return false;

        return base.interactionConditions();
    }

    /// <summary>
    /// Entries equal to this gem are skipped, so it never triggers itself from inside its own
    /// interaction.
    /// </summary>
    public override void OnInteract()
    {
        base.OnInteract();

        // Interact with other stuff
        foreach (InteractableObject io in otherEffects)
            if (io != this)
                io.interact(this);

        // Change gem color
        setGemColor( getState() );
        playParticles();
    }

    public override void OnInteract(int stateNum)
    {
        base.OnInteract(stateNum);

        // change gem color
        setGemColor(getState());
        playParticles();
    }

    void setGemColor(int i)
    {
        // With no colors configured there is nothing to fade.
        if (gemColors.Length < 1)
            return;

        // A state past the end of the color list uses the last color. For example, state 4 with 3
        // colors uses index 2. glowColors and states must have at least as many entries as
        // gemColors.
        i = Mathf.Clamp(i, 0, gemColors.Length - 1);

        StartCoroutine( crossfadeColors(
            gemColors[i],  
            glowColors[i],
            states[i].interactCooldown));
    }

    void playParticles()
    {
        // State 0 plays no particles. A state past the end of the color list uses the last color,
        // as in setGemColor.
        if (getState() > 0 && partSys != null )
        {
            partSys.startColor = gemColors[Mathf.Min(getState(), gemColors.Length - 1)];
            partSys.Play();
        }
    }

    private IEnumerator crossfadeColors(Color targetGemColor, Color targetGlowColor, float t)
    {
        Color original_gem  = gem.color;
        Color original_glow = glow.color;

        // The fade lasts the state's interactCooldown. For example, 0.5 s gives rate 2, reaching i
        // = 1 after about 0.5 s. A cooldown of 0 makes rate infinite, and Lerp clamps, so the
        // color jumps at once.
        float rate = 1.0f / t;
        float i = 0.0f;
        while (i < 1.0f)
        {
            i += rate * Time.smoothDeltaTime;

            gem.color  = Color.Lerp(original_gem, targetGemColor, i);
            glow.color = Color.Lerp(original_glow, targetGlowColor, i);
         
            yield return null;
        }
    }

    /// <summary>
    /// A package of the wrong type returns false and leaves the color as it is.
    /// </summary>
    public override bool load( PackagedComponent p )
    {
        // Load the object's enabled state and current state number
        if (!base.load(p))
            return false;

        // Also set the gem's color
        setGemColor( currentStateNum );

        return true;
    }
}	

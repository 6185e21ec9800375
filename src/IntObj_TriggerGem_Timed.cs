using UnityEngine;
using System.Collections;

/// <summary>
/// Timed gem: the same hit-only interaction and color fades, without otherEffects or saving, and
/// with no color applied in Awake.
/// </summary>
public class IntObj_TriggerGem_Timed : IntObj_Controller_Timed, I_Vulnerable
{
    public SpriteRenderer   gem;
    public SpriteRenderer   glow;

    public Color[]          gemColors;
    public Color[]          glowColors;

    private bool            wasHit;         // Has the player struck me?
    private ParticleSystem  partSys;

    protected override void Awake()
    {
        base.Awake();
        partSys = GetComponentInChildren<ParticleSystem>();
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
        // wasHit is true only during this call, so only damage passes interactionConditions.
        wasHit = true;
        interact(source);
        wasHit = false;

        // Add force to the selected body, even if it's not the thing that was intersected
        // Hack to make tiles fall
        Rigidbody2D target = GetComponent<Rigidbody2D>();
        if (target != null)
            target.addForceFromPosition(damage.force, damage.position);
    }

    public override bool interactionConditions()
    {
        if (!wasHit)
            return false;

        return base.interactionConditions();
    }

    public override void OnInteract()
    {
        base.OnInteract();

        // Change gem color
        setGemColor(getState());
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
        if (gemColors.Length < 1)
            return;

        // A state past the end of the color list uses the last color. For example, state 4 with 3
        // colors uses index 2. glowColors and states are indexed with the same value.
        i = Mathf.Clamp(i, 0, gemColors.Length - 1);

        StartCoroutine(crossfadeColors(
            gemColors[i],
            glowColors[i],
            states[i].interactCooldown));
    }

    void playParticles()
    {
        // State 0 plays no particles. A state past the end of the color list uses the last color.
        if (getState() > 0 && partSys != null)
        {
            partSys.startColor = gemColors[Mathf.Min(getState(), gemColors.Length - 1)];
            partSys.Play();
        }
    }

    private IEnumerator crossfadeColors(Color targetGemColor, Color targetGlowColor, float t)
    {
        Color original_gem = gem.color;
        Color original_glow = glow.color;

        // Fade time is the state's interactCooldown. For example, 0.25 s gives rate 4. A value of
        // 0 makes the color jump at once, since Lerp clamps.
        float rate = 1.0f / t;
        float i = 0.0f;
        while (i < 1.0f)
        {
            i += rate * Time.smoothDeltaTime;

            gem.color = Color.Lerp(original_gem, targetGemColor, i);
            glow.color = Color.Lerp(original_glow, targetGlowColor, i);

            yield return null;
        }
    }
}	

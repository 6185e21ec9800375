/*
 * Wraps the Animator, optional sound and prefab kits, a SpriteBody and a child Weapon behind one
 * component that other scripts drive through properties and helper calls. Awake must run first: it
 * caches each component, adds a new SpriteBody, and looks for a FloorDetector among the parent's
 * children when the actor has a parent. Boolean properties such as IsWalking or IsStunned read and
 * write Animator parameters directly, so the Animator holds that state. The sound and effect
 * helpers do nothing when their kit is missing. On death, bodyExplosionEffect turns each
 * SpriteBody part into a loose physics object.
 */
using UnityEngine;
using System.Collections;

// Manage an Actor, an interactive object capable of performing actions/activities.
public class Actor : MonoBehaviour {

    // Constants.
    // --- Effects.
    private const string vfx_bleeding           = "vfx_bleeding";
    private const string vfx_death              = "vfx_bloodsplosion";

    // --- Sounds.
    private const string sfx_death              = "death";
    private const string sfx_step_stone         = "footstep_stone";
    private const string sfx_step_wood          = "footstep_wood";
    private const string sfx_step_creak         = "footstep_creaky";

    // --- Animation variables/parameters.
    private const string animBool_walking       = "isWalking";
    private const string animBool_running       = "isRunning";
    private const string animBool_isAirborne    = "isAirborne";
    private const string animBool_stealth       = "isStealthed";
    private const string animBool_channel       = "isChanneling";
    private const string animBool_pushing       = "isPushing";
    private const string animBool_stun          = "isStunned";
    private const string animBool_angry         = "isAngry";
    private const string animBool_hasWeapon     = "hasWeapon";
    private const string animTrig_jump          = "Jump";

    // --- Physics.
    private const float bodyExplosionForceMin   = 400f;
    private const float bodyExplosionForceMax   = 800f;


    // Serialized Fields.
    [SerializeField]            private Transform               body_overhead;
    [SerializeField]            private Transform               body_head;
    [SerializeField]            private Transform               body_hand_front;
    [SerializeField]            private Transform               body_hand_back;
    [SerializeField]            private Gradient                deathGradient;

    // Non-Serialized Fields.
    protected Animator      anim;

    // --- Optional components.
    protected FloorDetector floorDetector;
    protected PrefabKit     prefabKit;
    protected SoundKit      soundKit;
    protected SpriteBody    spriteBody;
    protected Weapon        weap;


    // Public Fields.
    public float deathEffectDuration = 8;

    // Use this for initialization
    private void Awake () {
        // Get actor components.
        animator = GetComponent<Animator>();
        // AddComponent rather than GetComponent, so a new SpriteBody is attached on every Awake;
        // the sorting, color and death methods all call into it.
        spriteBody = gameObject.AddComponent<SpriteBody>();
        prefabKit = GetComponent<PrefabKit>();
        soundKit = GetComponent<SoundKit>();
        weap = GetComponentInChildren<Weapon>();

        // Get floor detector if existing.
        if (transform.parent != null)
            floorDetector = transform.parent.GetComponentInChildren<FloorDetector>();
        else
            floorDetector = GetComponentInChildren<FloorDetector>();
    }

    /// <summary>
    /// SendMessage calls the named method on every component of this GameObject, private ones
    /// included, so animation events can reach methods such as the parameterless hideWeapon.
    /// </summary>
    public void sendAnimationMessage (string message) {
        SendMessage(message);
    }

    public void setAnimatorBool (string varName, bool value) {
        // Each setAnimator helper is a no-op when no Animator was found in Awake.
        if (animator == null)
            return;

        // Don't bother with warnings.
        animator.logWarnings = false;
        // Warnings are muted only around this one call, so a parameter name the Animator lacks is
        // ignored silently instead of logging.
        animator.SetBool(varName, value);
        animator.logWarnings = true;
    }

    public void setAnimatorInt (string varName, int value) {
        if (animator == null)
            return;

        // Don't bother with warnings.
        animator.logWarnings = false;
        animator.SetInteger(varName, value);
        animator.logWarnings = true;
    }

    public void setAnimatorTrigger (string varName) {
        if (animator == null)
            return;
        
        // Don't bother with warnings.
        animator.logWarnings = false;
        animator.SetTrigger(varName);
        animator.logWarnings = true;
    }

    public void setIsAngry (bool ToF) {
        animator.SetBool(animBool_angry, ToF);
    }

    public void jump () {
        setAnimatorTrigger(animTrig_jump);
        IsAirborne = true;
        // Setting IsWalking to false also clears the running bool, so after a jump the actor is
        // neither walking nor running.
        IsWalking = false;
    }

    // Play sound if possible.
    public void playSound (string soundName) {
        if (soundKit != null)
            soundKit.Play(soundName);
    }

    // Play sound if possible, then move the sound by the given offset.
    public void playSoundOffset (string soundName, Vector3 offset) {
        // The offset is added in world space after SoundEffect.Play has placed the source at the
        // holder plus its own offset, so the two offsets stack.
        if (soundKit != null)
            soundKit.Play(soundName).transform.position += offset;
    }

    // Create effect from prefab. See PrefabKit.spawn.
    public GameObject playEffect (string effectName, Transform parent, Vector3 position) {
        if (prefabKit != null)
            return prefabKit.spawn(effectName, parent, position);
        else
            return null;
    }

    // Play an effect and save it with a unique string.
    public GameObject playEffectSaved (string savedName, string effectName, Transform parent, Vector3 position) {
        // Returns null if the saved name is already taken, which keeps at most one live effect per
        // saved name; it also returns null when there is no PrefabKit.
        if (prefabKit != null && !effectExists(savedName))
            return prefabKit.spawnSaved(savedName, effectName, parent, position);
        else
            return null;
    }

    // Determine if an effect exists.
    public bool effectExists (string savedName) {
        return prefabKit != null && prefabKit.existsSaved(savedName);
    }

    // Destroy effect if possible.
    public void destroyEffect (string savedName, float time = 0) {
        if (prefabKit != null)
            prefabKit.destroy(savedName, time);
    }

    // Return floor stuff player is standing on and play sound if possible.
    public virtual FloorEffects footstep () {
        // Returns null when the actor has no FloorDetector or the detector reports no floor.
        if (floorDetector == null)
            return null;

        FloorEffects f = floorDetector.getFloor();
        if (f == null)
            return null;

        // A floor type other than Stone, Wood or Creaky plays no sound, but the floor is still
        // returned.
        switch (f.floorType) {
            case FloorEffects.FloorType.Stone:
                playSound(sfx_step_stone);
                break;

            case FloorEffects.FloorType.Wood:
                playSound(sfx_step_wood);
                break;

            case FloorEffects.FloorType.Creaky:
                playSound(sfx_step_creak);
                break;
        }

        return f;
    }

    // Hide weapon.
    private void hideWeapon () {
        // This overload takes no argument, so sendAnimationMessage can reach it by name.
        hideWeapon(true);
    }

    // Hide or show weapon.
    private void hideWeapon (bool ToF) {
        weap.hide(ToF);
        // The hasWeapon bool is the inverse of hidden: hiding sets it false and showing sets it
        // true.
        setAnimatorBool(animBool_hasWeapon, !ToF);
    }

    // Kill character, explode sprites.
    public void bodyExplosionEffect (Vector2 center, Vector2 inheritedVelocity) {
        // Stop anger.
        IsAngry = false;

        // Stop actor animation.
        anim.enabled = false;

        // Play death sound.
        playSound(sfx_death);

        // Spawn blood explosion.
        playEffect(vfx_death, null, center);

        // Hide actor's overhead display.
        Overhead.gameObject.SetActive(false);

        // Get bodyparts.
        GameObject[] bodyparts = spriteBody.getGameObjects();
        // Each part gets a bleeding effect parented to it, so the blood follows the flying piece.
        for (int i = 0; i < bodyparts.Length; i++) {
            // Spawn blood particle.
            playEffect(vfx_bleeding, bodyparts[i].transform, bodyparts[i].transform.position);

            // Alter the bodypart's properties.
            bodyparts[i].layer = LayerMask.NameToLayer("PhysicsObject");
            // GetOrAddComponent reuses a Rigidbody2D the part may already have, while a new
            // BoxCollider2D is added every time.
            Rigidbody2D rb = bodyparts[i].GetOrAddComponent<Rigidbody2D>();
            BoxCollider2D bc = bodyparts[i].AddComponent<BoxCollider2D>();
            // A BoxCollider2D added to a sprite object starts at the sprite's bounds, so this
            // halves each side: a 1 by 2 part gets a 0.5 by 1 collider.
            bc.size = Vector2.Scale(bc.size, new Vector2(.5f, .5f));

            // Have bodypart inherit x motion.
            rb.velocity = inheritedVelocity;
            // Velocity is set before the push and takes both axes of inheritedVelocity. The push
            // strength is drawn from 400 to 800 and measured from the actor's position, not the
            // part's.
            rb.addForceFromPosition(Random.Range(bodyExplosionForceMin, bodyExplosionForceMax), transform.position);
        }

        // Apply the dying gradient to the bodyparts.
        applyGradient(deathGradient, deathEffectDuration);
    }

    public void setSortingOrders (int order) {
        spriteBody.SortingOrder = order;
    }

    public void adjustSortingOrders (int adjustment) {
        // setSortingOrders replaces the SpriteBody order, while this shifts it: order 5 adjusted
        // by -2 becomes 3.
        spriteBody.SortingOrder += adjustment;
    }

    // Add a color layer.
    public Coroutine setColor (Color color, float fadeTime = 0) {
        // Returns the SpriteBody coroutine, so a caller can yield on it to wait for the fade.
        return spriteBody.addColorLayer(color, fadeTime);
    }

    // Remove a color layer.
    public Coroutine restoreColors (float fadeTime = 0) {
        return spriteBody.removeColorLayer(fadeTime);
    }

    // Apply gradient to bodyparts.
    public Coroutine applyGradient (Gradient g, float time) {
        // Send to SpriteBody.
        return spriteBody.applyGradient(g, time);
    }

    // Color the Actor a color over time.
    public Coroutine flashColor (Color flashColor, float time = 1f, int numFlashes = 1) {
        // With zero or negative flashes, nothing starts and null is returned.
        if (numFlashes <= 0)
            return null;

        // The total time is split evenly: a time of 1 with 3 flashes gives each flash about 0.333
        // seconds.
        return StartCoroutine(colorFlashes(flashColor, time / numFlashes, numFlashes));
    }

    // Color flashes.
    private IEnumerator colorFlashes (Color c, float t, int num) {
        // The post-decrement runs the body exactly num times, and each flash is yielded on before
        // the next one starts.
        while (num-- > 0)
            yield return spriteBody.flashColor(c, t);
    }

    /// <summary>
    /// Walking and running are kept exclusive: setting either one, to true or false, clears the
    /// other.
    /// </summary>
    private void animatorLogic_isWalking (bool ToF) {
        setAnimatorBool(animBool_walking, ToF);
        setAnimatorBool(animBool_running, false);
    }

    private void animatorLogic_isRunning (bool ToF) {
        setAnimatorBool(animBool_running, ToF);
        setAnimatorBool(animBool_walking, false);
    }

    // Properties.
    public Animator animator {
        // This property and the anim field share storage; Awake fills it through the setter.
        get {
            return anim;
        }

        set {
            anim = value;
        }
    }

    // Animator variable properties.
    public bool IsAirborne {
        // These getters read the live Animator parameter, so they reflect any change made through
        // setAnimatorBool or by the Animator itself.
        get {
            return animator.GetBool(animBool_isAirborne);
        }

        set {
            setAnimatorBool(animBool_isAirborne, value);
        }
    }

    public bool IsAngry {
        get {
            return animator.GetBool(animBool_angry);
        }

        set {
            setAnimatorBool(animBool_angry, value);
        }
    }

    public bool IsWalking {
        get {
            return animator.GetBool(animBool_walking);
        }

        set {
            animatorLogic_isWalking(value);
        }
    }

    public bool IsRunning {
        get {
            return animator.GetBool(animBool_running);
        }

        set {
            animatorLogic_isRunning(value);
        }
    }

    public bool IsStealthed {
        get {
            return animator.GetBool(animBool_stealth);
        }

        set {
            setAnimatorBool(animBool_stealth, value);
        }
    }

    public bool IsChanneling {
        get {
            return animator.GetBool(animBool_channel);
        }

        set {
            setAnimatorBool(animBool_channel, value);
        }
    }

    public bool IsPushing {
        get {
            return animator.GetBool(animBool_pushing);
        }

        set {
            setAnimatorBool(animBool_pushing, value);
        }
    }

    public bool IsStunned {
        get {
            return animator.GetBool(animBool_stun);
        }

        set {
            setAnimatorBool(animBool_stun, value);
        }
    }

    // Weapon properties.
    public bool HasWeapon {
        get {
            // False both when no Weapon was found among the children and when the weapon is
            // hidden.
            return weap != null && !weap.isHidden();
        }

        set {
            // True shows the weapon and false hides it, and the hasWeapon animator bool follows
            // either way.
            hideWeapon(!value);
        }
    }

    public Weapon Weapon {
        get {
            return weap;
        }

        set {
            // Assigning here changes what HasWeapon and hideWeapon act on; the child lookup from
            // Awake is not repeated.
            weap = value;
        }
    }

    // Parts of Actor's body.
    public Transform Overhead {
        get {
            // Each body-point property falls back to the actor's own transform when its serialized
            // point is unassigned, so callers always get a non-null Transform.
            return body_overhead != null ? body_overhead : transform;
        }
    }

    public Transform Head {
        get {
            return body_head != null ? body_head : transform;
        }
    }

    public Transform HandFront {
        get {
            return body_hand_front != null ? body_hand_front : transform;
        }
    }

    public Transform HandBack {
        get {
            return body_hand_back != null ? body_hand_back : transform;
        }
    }
}

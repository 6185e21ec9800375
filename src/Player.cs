/*
 * Drives the single player character on top of Combatant. Input goes through a small state
 * machine. Its default state handles jumping, attacks, abilities, interaction, stealth and
 * movement; its ledge-hang state pins the body to a ledge with a hinge. OnUpdate first updates
 * wall sliding and jump refills, then runs the state only when control is allowed; OnFixedUpdate
 * runs the state's physics side. Each attack rebuilds the weapon's damage with backstab and
 * damage-text hit handlers. Two short timers push input away from a wall after a wall jump and
 * block ledge grabs right after one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : Combatant {
    /// <summary>
    /// At or above this damage the backstab damage-text kit is used instead of the normal one.
    /// </summary>
    private const int damageEffectThreshold = 100;
    private const float fastFallAcceleration = 20.0f;
    /// <summary>
    /// A 30-damage backstab hit becomes 150.
    /// </summary>
    private const float backstab_multiplier = 5.0f;
    private const float backstab_shake_intensity = 0.4f, backstab_shake_time = 0.375f;
    /// <summary>
    /// Shake intensity scales with damage: 20 damage gives 0.05.
    /// </summary>
    private const float damage_shake_intensity = 0.0025f, damage_shake_time = 0.2f;
    /// <summary>
    /// ft_backstab and ft_backstab_damage are element indices into ft_kit.
    /// </summary>
    private const int ft_backstab = 2;
    private const int ft_backstab_damage = 1;
    private const string spinAttackAnim = "SpinAttack";

	private const string sfx_death = "death";
	private const string sfx_backstab = "backstab";
	private const string sfx_ledge = "ledge grab";
	private const string vfx_channel = "vfx_channel";
	private const string vfx_stealth = "vfx_stealth";
	private const string vfx_backstab = "vfx_backstab";

	#region Components
	public static Player main;
    #endregion

    #region Serialized Fields
    [SerializeField] private Detector wallDetector;
    #endregion

    #region States
    private bool isChanneling;
    private bool isWallSliding;
    /// <summary>
    /// The ledge-hang state and jump set this field; IsHanging reads the state machine instead.
    /// </summary>
    private bool isHanging;
    #endregion

    #region Controls
    private bool canFastFall = true;
    private bool canUseAbilities = true;
    #endregion

    private HingeJoint2D ledgeJoint;

    #region Saved States
    /// <summary>
    /// OnAwake adds the default state, and grabLedge adds a ledge-hang state; removeState is called
    /// to leave it.
    /// </summary>
    private StateMachine playerState = new StateMachine();
    #endregion

    #region Timers
    /// <summary>
    /// After a wall jump, input is replaced by forcedInput for this long.
    /// </summary>
    private Timer forceInputTimer = new Timer(0.275f);
    /// <summary>
    /// While running, this blocks ledge grabs, wall sliding and the wall-jump input override; it
    /// starts on each grab and on leaving a hang.
    /// </summary>
    private Timer ignoreLedgeTimer = new Timer(0.2f);
    #endregion

    private Vector2 forcedInput, lastInput;

    protected override void OnAwake () {
        // The first instance becomes main; a later duplicate destroys its own object.
        if (main == null)
            main = this;
        else if (main != this) {
            Destroy(this.gameObject);
        }

        // States read Player.main in their constructor, so main has to be set before the default
        // state is created.
        DontDestroyOnLoad(gameObject);

        currentSpeed = runSpeed;
        lastInput = Vector2.zero;

        ledgeJoint = GetComponentInChildren<HingeJoint2D>(true);

        playerState.addState(new PlayerState_Default());

        base.OnAwake();
    }


    /// <summary>
    /// Returns false for an index outside attacks, when attacking is not allowed, or while that
    /// attack's cooldown runs. OnHit is cleared before the two handlers are added, so they never
    /// pile up across swings. The backstab handler is added first, and multicast delegates run in
    /// the order added.
    /// </summary>
    public override bool attackSwing (int index, Rigidbody2D target) {
        if (index < 0 || index >= attacks.Length
            || !CanAttack || attacks[index].cooldown.isActive())
            return false;

        // Modify parent class damage according to player
        actor.Weapon.Damage = new Damage(attacks[index].damage);
        actor.Weapon.Damage.OnHit = null;
        actor.Weapon.Damage.OnHit += onHit_backstab;
        actor.Weapon.Damage.OnHit += onHit_damageText;
        actor.Weapon.MissileTarget = target;

        // Toggle spin attack bool on animator according to player's' current spin attack constraints
        actor.setAnimatorBool(spinAttackAnim, CanSpinAttack);

        actor.setAnimatorTrigger(attacks[index].animationName);

        attacks[index].cooldown.startTimer();


        return true;
    }

    /// <summary>
    /// Physics stops: the body goes kinematic and its colliders are off. The HUD is hidden, and
    /// then either the death panel runs or LevelManager reloads the level.
    /// </summary>
    public override void death () {
        isDead = true;
        controlEnabled = false;

        if (actor.HasWeapon)
        actor.Weapon.endAttack();

        actor.bodyExplosionEffect(rigid_body.worldCenterOfMass, rigid_body.velocity);

        rigid_body.isKinematic = true;
        physics_body.enableColliders(false);

        MusicController.Play("Death");

        DataManager.MetaGameStats[SceneManager.GetActiveScene()].deaths++;

        UI_HealthBar_Player.playerBar.gameObject.SetActive(false);
        UI_LootCounter.main.gameObject.SetActive(false);
        UI_Objectives.Instance.gameObject.SetActive(false);

        if (UI_DeathPanel.Instance != null)
        UI_DeathPanel.Instance.beginSequence();
        else
        LevelManager.current.reloadLevel(5.0f);
    }

    public void stopHanging () {
        if (IsHanging)
        playerState.removeState();
    }


    protected override void OnUpdate () {
        base.OnUpdate();

        wallSlide();

        // Wall sliding or hanging refills one jump every frame, before the control check, so this
        // happens even while stunned.
        if (isWallSliding || isHanging)
        jumpsLeft = 1;


        if (!IsControllable || IsStunned)
        return;

        // The state machine gets input only when the player is controllable and not stunned.
        playerState.Update();
    }

    protected override void OnFixedUpdate () {
        base.OnFixedUpdate();

        playerState.FixedUpdate();
    }


    public override void takeDamage (Damage damage, GameObject source = null) {
        // Only decieve about damage if didn't hit invulnerability
        if (!IsInvulnerable) {
            UIColorOverlay.playerDamageEffect();
            CameraController.main.screenShake(damage_shake_intensity * damage.amount, damage_shake_time);
        }

        base.takeDamage(damage, source);
    }

    protected override void movement (Vector2 input) {

        // Force player input over to another direction
        if (forceInputTimer.isActive())
        input = forcedInput;

        // Recall last used input to freeze movement while stunned
        if (IsStunned)
        base.movement(lastInput);

        else {
        base.movement(input);
        lastInput = input;
        }


        // Only a full downward input of exactly -1 in the air fast-falls. At a fixedDeltaTime of
        // 0.02 each step adds 0.4 of downward speed.
        if (!grounded && input.y == -1 && canFastFall) {
        rigid_body.velocity = rigid_body.velocity.getOffset(new Vector2(0, -fastFallAcceleration * Time.fixedDeltaTime));
        }
    }

    protected override void jump (float force) {
        if (rigid_body == null)
        return;

        if (isStealthed)
        force *= stealthJumpMod;

        jumpsLeft--;

        // Prevent player from gaining velocity after jumping
        rigid_body.velocity = new Vector2(rigid_body.velocity.x, 0f);    
        rigid_body.AddForce(new Vector2(0f, force));

        // Force input over to jump direction
        if (isWallSliding && !ignoreLedgeTimer.isActive()) {
        forcedInput = new Vector2(-Facing, 0f);
        forceInputTimer.startTimer();
        }

        isHanging = false;

        // Only an upward jump plays the actor's jump animation.
        if (force > 0f)
        actor.jump();
    }

    protected override bool enterStealth () {
        if (!base.enterStealth())
        return false;

        CameraController.main.setStealthCulling();

        UIStealthOverlay.current.fadeIn();

		// The key joins the instance ID and the effect name, so exitStealth can destroy this same
		// saved effect.
		actor.playEffectSaved(GetInstanceID() + vfx_stealth, vfx_stealth, transform, transform.position);

        return true;
    }

    protected override bool exitStealth () {
        if (!base.exitStealth())
        return false;

        CameraController.main.restoreCulling();

        UIStealthOverlay.current.fadeOut();
        actor.destroyEffect(GetInstanceID() + vfx_stealth, 0.3f);

        return true;
    }

    private void wallSlide () {
        if (wallDetector != null) {
        // Wall sliding needs a wall contact, air, no hang, no ledge cooldown and some horizontal
        // input.
        isWallSliding = wallDetector.isColliding() && !grounded && !isHanging && !ignoreLedgeTimer.isActive() && InputManager.GetDirectional().x != 0f;
        _Actor.IsWallSliding = isWallSliding;
        }

        // While stealthed on a wall with no downward input, vertical speed is zeroed so the player
        // clings.
        if (isWallSliding && IsStealthed)
        if (InputManager.GetDirectional().y >= 0f)
        rigid_body.velocity = new Vector2(rigid_body.velocity.x, 0f);
    }


    private void useAbility () {
        if (!canUseAbilities || AbilityController.main == null)
        return;

        AbilityController.main.tryUseSelected();
    }

    /// <summary>
    /// This does nothing if already channeling; player control stays off until channelOff.
    /// </summary>
    private void channelOn () {
        if (isChanneling)
        return;

        isChanneling = true;
        controlEnabled = false;

        actor.IsChanneling = true;
		actor.playEffectSaved(GetInstanceID() + vfx_channel, vfx_channel, transform, rigid_body.worldCenterOfMass);
    }

    private void channelOff () {
        if (!isChanneling)
        return;

        isChanneling = false;
        controlEnabled = true;

        actor.IsChanneling = false;

        actor.destroyEffect(GetInstanceID() + vfx_channel);
    }


    private void OnTriggerEnter2D (Collider2D c) {
        // Every trigger entered in the air is tried; grabLedge returns at once when there is no
        // Ledge component.
        if (!ignoreLedgeTimer.isActive() && !IsGrounded && !isHanging)
        grabLedge(c.GetComponent<Ledge>());
    }


    private void grabLedge (Ledge l) {
        if (l == null)
        return;

        // Offset ledge grab based on player's facing
        Rigidbody2D ledge = l.findLedge(transform.position, (Vector2)transform.position + Vector2.Scale(ledgeJoint.anchor, transform.localFacing()));

        if (ledge == null)
        return;

        // The ledge cooldown starts right after the hang state is added.
        playerState.addState(new PlayerState_LedgeHang(ledge));

        ignoreLedgeTimer.startTimer();
    }


    private void onHit_backstab (Combatant c, Damage d) {
        if (!canBackstab(c))
        return;

        // Multiply damage for backstab
        d.amount = (int)(d.amount * backstab_multiplier);

		actor.playSound(sfx_backstab);
		var backstab = actor.playEffect(vfx_backstab, null, c.rigid_body.worldCenterOfMass);

		// Add rotation effect to face target
		var r = backstab.transform.rotation.eulerAngles;
		// The effect's x Euler angle is set to Utils.lineAngle between the two centers of mass.
		r.x = Utils.lineAngle(rigid_body.worldCenterOfMass, c.rigid_body.worldCenterOfMass);
		backstab.transform.rotation = Quaternion.Euler(r);

        // Insta-kill
        if (c.Health <= d.amount && !c.isNeutral) {
            actor.playSound(sfx_death);

			if (ft_kit != null && ft_kit.elementExists(ft_backstab))
            FloatingText.createAt(actor.Overhead.position, ft_kit.getElement(ft_backstab)).attachTo(transform);

			CameraController.main.screenShake(backstab_shake_intensity, backstab_shake_time);

			PlayerAbility_DaggerThrow.main.cooldown.endTimer();
        }
    }

    protected override void onHit_damageText (Combatant c, Damage d) {
		FloatingTextSettings kit;

        // Damage of 100 or more uses the backstab damage kit, otherwise the normal damage kit;
        // with neither kit no text is shown.
        if (ft_kit.elementExists(ft_backstab_damage) && d.amount >= damageEffectThreshold)
			kit = new FloatingTextSettings( ft_kit.getElement(ft_backstab_damage) );
		else if (ft_kit.elementExists(ft_damage))
			kit = new FloatingTextSettings( ft_kit.getElement(ft_damage) );
		else
		return;

		// For example 150 damage shows "150!".
		kit.defaultText = d.amount + "!";
		FloatingText.createAt(c.actor.Overhead.position, kit);
    }

    private bool canBackstab (Combatant c) {
        // Only a GuardAI that is not EnGarde can be backstabbed.
        return (c is GuardAI) && !((GuardAI)c).EnGarde;
    }


    #region Properties
    // Player has states that can disallow movement and forces input
    public override bool CanAttack {
        get {
        return base.CanAttack && !IsPushing;
        }
    }

    public override bool CanInteract {
        get {
        return base.CanInteract && !IsPushing;
        }

        set {
        // This writes the base field directly; the getter still returns false while pushing.
        canInteract = value;
        }
    }

    public bool IsPushing {
        get {
        return actor.IsPushing;
        }

        set {
        actor.IsPushing = value;
        }
    }

    public bool IsHanging { 
        get {
        // This is true only while a ledge-hang state is the active state.
        return playerState.ActiveStateType == typeof(PlayerState_LedgeHang);
        }
    }

    public bool CanFastFall {
        get { 
        return canFastFall;
        }
        set { 
        canFastFall = value;
        }
    }

    public bool CanSpinAttack {
        get { 
        // This reads the canAttack field rather than CanAttack, so pushing does not block the
        // spin-attack flag.
        return PlayerAbility_Passive_SpinAttack.main.enabled && canAttack;
        }
    }

    public bool CanUseAbilities {
        get {
        return IsControllable && canUseAbilities;
        }

        set {
        canUseAbilities = value;
        }
    }

    public bool IsChanneling {
        get {
        return isChanneling;
        }

        // The setter calls channelOn or channelOff, which both skip calls that would not change
        // the state.
        set {
        if (value)
        channelOn();
        else
        channelOff();
        }
    }

    // Singleton instance getters
    /// <summary>
    /// Singleton reference for the Combatant's Actor.
    /// </summary>
    public static Actor_Player _Actor {
        get {
        return (Actor_Player)main.actor;
        }
    }

    public static GameObject _GameObject {
        get {
        return main.gameObject;
        }
    }

    public static PhysicsBody _PhysicsBody {
        get {
        return main.physics_body;
        }
    }

    public static Rigidbody2D _Rigidbody {
        get {
        return main.rigid_body;
        }
    }

    public static Transform _Transform {
        get {
        return main.transform;
        }
    }

    public static Vector3 _Position {
        get {
        return main.transform.position;
        }

        set {
        main.transform.position = value;
        }
    }
    #endregion


    #region Player States
    abstract class PlayerState : IState {
        public Player player;

        public StateMachine State {
        get { return player.playerState; }
        }

        /// <summary>
        /// Each state binds to Player.main when it is built.
        /// </summary>
        public PlayerState () {
        player = Player.main;
        }

        public virtual void OnEnter () {}
        public virtual void OnExit () {}
        public virtual void OnUpdate () {}
        public virtual void OnFixedUpdate () {}
    }

    class PlayerState_Default : PlayerState {
        public PlayerState_Default () : base() {}

        public override void OnUpdate () {

        // A jump only sets willJump, which the physics side acts on.
        if (InputManager.JumpDown() && player.CanJump)
        player.willJump = true;

        if (InputManager.AttackDown() && player.CanAttack)
        player.attackSwing(player.currentAttack, null);

        if (InputManager.AbilityDown() && player.CanUseAbilities)
        player.useAbility();

        if (InputManager.InteractDown() && player.CanInteract)
        player.interact();

        // Pressing stealth enters it, and releasing the button exits it.
        if (InputManager.StealthDown())
        player.enterStealth();
        else if (!InputManager.Stealth())         player.exitStealth();
        }

        public override void OnFixedUpdate () {
        if (player.IsControllable)
        player.movement(InputManager.GetDirectional());

        // Gravity is reset on every physics step, so stealth gravity follows IsStealthed at once.
        if (player.IsStealthed)
        _Rigidbody.gravityScale = player.defaultGravity * player.stealthGravityMod;
        else
        _Rigidbody.gravityScale = player.defaultGravity;
        }
    }

    class PlayerState_LedgeHang : PlayerState {
        private Rigidbody2D ledge;
        private HingeJoint2D playerHinge;

        public PlayerState_LedgeHang (Rigidbody2D r) : base() {
        ledge = r;
        }

        /// <summary>
        /// The hinge on the player's own object is joined to the ledge body at the ledge's center
        /// of mass. One jump is granted.
        /// </summary>
        public override void OnEnter () {
        _Actor.IsHanging = true;
        player.isHanging = true;
        player.jumpsLeft = 1;

        player.actor.playSound(sfx_ledge);

        playerHinge = player.GetComponent<HingeJoint2D>();
        playerHinge.enabled = true;
        playerHinge.connectedBody = ledge;

        playerHinge.connectedAnchor = ledge.centerOfMass;  

        // A non-kinematic parent body takes on the player's velocity, so a moving ledge carries
        // the catch momentum. The ledge needs a parent transform.
        Rigidbody2D ledgeParent = ledge.transform.parent.GetComponent<Rigidbody2D>();
        if (ledgeParent != null && !ledgeParent.isKinematic)
        ledgeParent.velocity += _Rigidbody.velocity;
        }

        public override void OnUpdate () {
        // Grounding or pressing down drops the hang; jump queues a physics jump and then leaves.
        // While hanging there is no attack or movement.
        if (player.IsGrounded || InputManager.GetDirectional().y < 0f)
        State.removeState();

        else if (InputManager.JumpDown()) {
        player.jumpNextPhysics();
        State.removeState();
        }

        else {
        if (InputManager.InteractDown())
        player.interact();

        if (InputManager.AbilityDown() && player.CanUseAbilities)
        player.useAbility();
            
        if (InputManager.StealthDown())
        player.enterStealth();
        else if (!InputManager.Stealth())
        player.exitStealth();
        }
        }

        /// <summary>
        /// This restores gravity for the current stealth state, undoes any hinge rotation and
        /// starts the ledge cooldown against an instant regrab. Destroy on the Rigidbody2D removes
        /// only that component, not the ledge object.
        /// </summary>
        public override void OnExit () {
        _Actor.IsHanging = false;
        player.isHanging = false;

        _Rigidbody.gravityScale = player.IsStealthed ? player.defaultGravity * player.stealthGravityMod : player.defaultGravity;

        _Transform.rotation = Quaternion.identity;

        playerHinge.enabled = false;

        player.ignoreLedgeTimer.startTimer();

        Destroy(ledge);
        }
    }

    #endregion
}

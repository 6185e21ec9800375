/*
 * A Combatant driven by a StateMachine brain. Start pushes defaultState, and Update and
 * FixedUpdate run the brain only while the AI is alive, unstunned and controllable. When
 * CheckPathing is on, the pathing probe updates safePath each physics step. moveTowards halts a
 * grounded AI without a safe path and sets willJump when the jumping probe fires. Landing starts
 * jumpCooldown, which gates CanJump. Sight and hearing are linecasts from the head against their
 * blocking layers.
 */
using UnityEngine;
using AIBehaviours;

public class StateBasedAI : Combatant {

	/// <summary>
	/// These are the layer masks for the sight and hearing linecasts.
	/// </summary>
	public const int visionBlockingLayerMask = 4727040;
	public const int sound_blocking_layers = 532736;

    /* ================ Inspector ================ */

    [SerializeField]
    protected bool startsFrozen;

    [SerializeField]
    protected Probe pathingSensor;
    
    [SerializeField]
    protected Probe jumpingSensor;

	[SerializeField]
	protected Timer jumpCooldown;
    
    public CharacterState defaultState;
    
    
    
	/* ================ Member ================ */
	protected StateMachine brain = new StateMachine();

	protected bool checkPathing;
	/// <summary>
	/// safePath starts true so movement works before the first probe, and it keeps its last value
	/// when pathing checks are turned off.
	/// </summary>
	protected bool safePath = true;
	
	/* ================ Properties ================ */


	public override bool CanJump	{

		// A jump needs the flag on, jumps left, a non-zero maximum and the landing cooldown
		// finished.
		get { return canJump && jumpsLeft > 0 && maxJumps > 0 && !jumpCooldown.isActive(); }
		set { canJump = value; }
	}

	public StateMachine Brain { get { return brain; } }

	public bool CheckPathing { 
		
		get { return checkPathing; }
		set { checkPathing = value; }
	}

	public bool HasSafePath { get { return safePath; } }
    
    /* ================================  Unity  ================================ */
    protected virtual void Start() {

		// The default state is pushed in Start, after Awake, where states find their AI.
		brain.addState(defaultState);
		currentSpeed = walkSpeed;

		if (startsFrozen) freeze(true);
	}


	/* ---------------------------------- Movement -------------------------------- */
	public override void moveTowards(Vector3 location) {

		if (IsStunned) {
			movement(Vector2.zero);
			return;
		}


		// The AI turns toward the target only while grounded.
		if (grounded) faceDirection(location.x - transform.position.x);

		// An airborne AI keeps steering even without a safe path.
		if (HasSafePath || !grounded) {
			// Each axis is clamped to -1..1. A target 0.4 units to the right gives an input of
			// 0.4, so the AI slows when close.
			movement(new Vector2(Mathf.Clamp(location.x - transform.position.x, -1, 1),
								Mathf.Clamp(location.y - transform.position.y, -1, 1)));
			
			// A jump is queued only if the target lies farther away than the jumping sensor.
			if (jumpingSensor != null && jumpingSensor.getValue() && CanJump &&
                Vector2.Distance(transform.position, location) > Vector2.Distance(transform.position, jumpingSensor.transform.position))
                willJump = true;
		}
		else {
			movement(Vector2.zero);	// Halt while waiting for threat to leave for path unobstructed
		}
	}
    
    /* ------------------------------- Sight -------------------------------- */
    public bool isVisible(Vector3 location) {
		// A location counts as visible when no collider on the vision-blocking layers lies between
		// the head and it.
		return Physics2D.Linecast(actor.Head.position, location, visionBlockingLayerMask).collider == null;
	}

	public bool isVisible(Character c) {
		// The character's centre of mass is the point tested.
		return (c != null && isVisible(c.rigid_body.worldCenterOfMass));
	}

	public bool isAudible(Vector3 location) {
		return Physics2D.Linecast(actor.Head.position, location, sound_blocking_layers).collider == null;
	}


    /* -------------------------------- Events -------------------------------- */

	protected override bool OnLand() {
		if (base.OnLand()) {
			jumpCooldown.startTimer();
			return true;
		}
		return false;
	}

	protected override void OnUpdate() {
		
		base.OnUpdate();

		if (!IsDead && !IsStunned && IsControllable) {
			brain.Update();
		}
	}
	
	protected override void OnFixedUpdate() {
		
        base.OnFixedUpdate();
        
		if (!IsDead && !IsStunned && IsControllable) {

			if (checkPathing && pathingSensor != null) safePath = pathingSensor.getValue();

			brain.FixedUpdate();
		}
		else if (IsStunned) {
			// A stunned AI gets zero movement input each physics step.
			movement(Vector2.zero);
		}
	}
}

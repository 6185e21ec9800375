/*
 * Drives a physics-based 2D character by turning input vectors into Rigidbody2D velocity, with
 * acceleration, slope correction and a stealth speed factor. Jump requests are queued and applied
 * on the next physics step. Each frame OnUpdate polls the child FloorDetector and refills jumps on
 * landing. After a short delay it spends one jump when the body walks off a ledge. Stealth changes
 * colour, sound, the animator flag and gravity scale together, and a stealth lock blocks leaving
 * it. The child Actor supplies the head, animation and sound, while Entity keeps facing as the
 * sign of the x scale.
 */
using UnityEngine;

public class Character : Entity {
	#region Constants
	/// <summary>
	/// Layer mask bitfield for the slope linecast in applySlope.
	/// </summary>
	private const int groundLayers = 2304;
	/// <summary>
	/// Steepest surface angle, in degrees, that applySlope redirects movement along; steeper hits
	/// leave velocity unchanged.
	/// </summary>
	private const float maxSlope = 45f;
	private const float stealthFadeTime = 0.25f;
	/// <summary>
	/// Seconds a body with full jumps may fall before delayedFall counts it as airborne.
	/// </summary>
	private const float delayedFallTime = 0.1f;
	#endregion

	#region Sound Identifiers
	private const string sfx_stealth = "stealth";
	#endregion
	
	#region Serialized Fields
	[SerializeField] protected float walkSpeed;
	[SerializeField] protected float runSpeed;
	[SerializeField] protected float acceleration;
	[SerializeField] protected float stealthSpeedMod;
	[SerializeField] protected float jumpForce;
	[SerializeField] protected int maxJumps;
	[SerializeField] protected float stealthJumpMod;
	[SerializeField] protected float stealthGravityMod;
	[SerializeField] protected Color stealthColor;
	#endregion
	
	#region Fields
	protected float currentSpeed;
	
	protected bool lockFacing;
	protected bool willJump;
	protected bool isStealthed;
	protected bool isStealthLocked;
	protected int jumpsLeft;
	protected float defaultGravity;
	
	/// <summary>
	/// Half the collider width, read once in OnAwake; the slope linecast reaches this far ahead.
	/// </summary>
	private float slopeRaycastLength;
	
	private Actor charActor;
	private FloorDetector groundDetector;
	private PhysicsBody physicsbody;
	
	private Transform faceTarget;
	#endregion
	
	#region System Flags
	[SerializeField] protected bool isOrganic = true;
	protected bool grounded = true;
	
	protected bool controlEnabled = true;

	protected bool canJump = true;
	protected bool canInteract = true;
	#endregion
	
	#region Properties
	public virtual bool CanJump {
		// All three must hold, so with maxJumps of 0 jumping is impossible whatever canJump says.
		get { return canJump && jumpsLeft > 0 && maxJumps > 0; }
		set { canJump = value; }
	}
	public virtual bool IsControllable {
		get { return controlEnabled && !PauseGame.Paused && !frozen; }
		set { controlEnabled = value; }
	}
	public virtual bool CanInteract {
		get { return !PauseGame.Paused && canInteract; }
		set { canInteract = value; }
	}
	//==============
	public bool IsStealthed {
		get { return isStealthed; }
		// Setting false goes through exitStealth, so it is ignored while StealthLocked is on.
		set {
			if(value) enterStealth();
			else exitStealth();
		}
	}
	public bool IsGrounded {
		get { return grounded; }
	}
	public bool IsOrganic {
		get { return isOrganic; }
	}
	public bool IsFacingLocked {
		get { return lockFacing; }
	}
	public bool StealthLocked {
		get { return isStealthLocked; }
		set {
			// Locking forces stealth on, but unlocking does not leave stealth; it only lets a
			// later exitStealth succeed.
			isStealthLocked = value;
			if(value) enterStealth();
		}
	}
	//==============
	public float Speed {
		get { return currentSpeed; }
		set { currentSpeed = value; }
	}
	public float WalkSpeed {
		get { return walkSpeed; }
	}
	public float RunSpeed {
		get { return runSpeed; }
	}
	//==============
	public Actor actor {
		get { return charActor; }
	}
	public Rigidbody2D rigid_body {
		get { return physicsbody.rigidbody; }
	}
	public PhysicsBody physics_body {
		get { return physicsbody; }
	}
	#endregion
	
	#region Initialization
	protected override void OnAwake() {
		base.OnAwake();
		charActor = GetComponentInChildren<Actor>();
		
		groundDetector = GetComponentInChildren<FloorDetector>();
		
		// PhysicsBody exists only from here on, so rigid_body is unusable earlier; the default
		// gravity is stored so stealth can scale and restore it.
		physicsbody = new PhysicsBody(gameObject);
		defaultGravity = physicsbody.rigidbody.gravityScale;
		jumpsLeft = maxJumps;
		
		slopeRaycastLength = physics_body.Bounds.extents.x;
	}
	#endregion
	
	#region Methods
	public override void freeze(bool ToF) {
		base.freeze(ToF);
		standStill();
		controlEnabled = !ToF;
		rigid_body.isKinematic = ToF;
		// Velocity is zeroed only when freezing, so unfreezing resumes from rest.
		if (ToF) rigid_body.velocity = Vector2.zero;
	}
		
	public override void facePoint(Vector3 point) { //Overridden to angle the head upwards or downwards when there's a notable height difference
		base.facePoint(point);
		
		Vector3 dir = point - actor.Head.position;
		dir.Normalize();
		// Scaling by Facing (±1) flips both components when facing left; e.g. a target up-left
		// gives dir (0.71, -0.71) and an angle of -45.
		dir *= Facing; //correct for flipped x facing
		float fAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		
		angleHead(fAngle);
	}

	/// <summary>
	/// A null target only clears the lock and leaves the head angle as it was; LateUpdate does the
	/// turning.
	/// </summary>
	public void lockFacingTo(Transform t) {
		if(t == null) {
			lockFacing = false;
			return;
		}
		
		faceTarget = t;
		lockFacing = true;
	}
	
	public void resetFacing() {
		lockFacing = false;
		angleHead(0);
	}
	
	public void standStill() {
		movement(Vector2.zero);
	}
	
	public virtual void jumpNextPhysics() {
		willJump = true;
	}
	
	public Coroutine moveTo(Vector3 position, float dist = 0.25f) {
		return StartCoroutine(move_to(position, dist));
	}
	
	public virtual void moveTowards(Vector3 location) {
		faceDirection(location.x - transform.position.x);
		// Each axis is clamped to [-1,1], so speed drops only within one unit of the target; e.g.
		// 0.5 units away gives half input.
		movement(new Vector2(Mathf.Clamp(location.x - transform.position.x, -1, 1), Mathf.Clamp(location.y - transform.position.y, -1, 1)));
	}
	
	
	protected virtual Quaternion angleHead(float angle, float speed = float.PositiveInfinity) {
		Quaternion r = Quaternion.Euler(0, 0, angle);
		actor.Head.rotation = r;
		return actor.Head.rotation;
	}

	protected virtual void movement(Vector2 input) {
		if(rigid_body == null) return;
		
		// Vertical velocity is taken from the body so gravity and jumps are not overwritten.
		Vector2 v = new Vector2(currentSpeed * input.x, rigid_body.velocity.y);
		v = applySlope(v);
		if(isStealthed) v.x *= stealthSpeedMod;
		// Only x eases toward the target, by at most acceleration*fixedDeltaTime per call; e.g. 50
		// at a 0.02 s step changes x by up to 1.
		rigid_body.velocity = new Vector2(Mathf.MoveTowards(rigid_body.velocity.x, v.x, acceleration * Time.fixedDeltaTime), v.y);
		
		//Sprite & Animation Settings
		if(v.x != 0 && currentSpeed != 0) {
			faceDirection(v.x);
			if(Mathf.Abs(v.x) <= walkSpeed) { //walking
				actor.IsWalking = true;
			} else { //running
				actor.IsRunning = true;
			}
		} else {
			actor.IsWalking = false;
		}
	}

	protected virtual void jump(float force) {
		if(rigid_body == null) return;
		
		if(isStealthed) force *= stealthJumpMod; //smoother jump
		// The jump is spent here without checking CanJump, so callers must check it, as
		// OnFixedUpdate does.
		--jumpsLeft;
		// Clearing vertical velocity first keeps a mid-air jump from being weakened by falling
		// speed.
		rigid_body.velocity = new Vector2(rigid_body.velocity.x, 0);
		rigid_body.AddForce(new Vector2(0, force));
		if(force > 0) actor.jump();
	}
	
	protected virtual bool OnLand() {
		// Returning false when jumps are already full makes landing effects fire once per airtime,
		// not every grounded frame.
		if(jumpsLeft == maxJumps) return false;
		
		jumpsLeft = maxJumps;
		actor.IsAirborne = false;
		if(!IsStealthed) actor.footstep();
		return true;
	}
	
	protected override void OnUpdate() {
		base.OnUpdate();
		groundUpdate();
		if(grounded) OnLand();
		else if(jumpsLeft == maxJumps) {
			if(rigid_body.velocity.y < 0) {
				StartCoroutine(delayedFall());
			}
		}
	}
	
	protected virtual void OnFixedUpdate() {
		if(willJump) {
			if(CanJump) jump(jumpForce * rigid_body.mass);
			// A request that fails CanJump is dropped, not kept for later.
			willJump = false;
		}
	}
	
	protected virtual bool enterStealth() {
		if(isStealthed) return false;
		isStealthed = true;
		
		actor.setColor(stealthColor, stealthFadeTime);
		actor.playSound(sfx_stealth);
		actor.IsStealthed = true;
		physicsbody.GravityScale = defaultGravity * stealthGravityMod;
		return true;
	}
	protected virtual bool exitStealth() {
		if(!isStealthed || isStealthLocked) return false;
		isStealthed = false;
		
		actor.restoreColors(stealthFadeTime);
		actor.IsStealthed = false;
		physicsbody.GravityScale = defaultGravity;
		return true;
	}
	
	protected bool interact() {
		if(!CanInteract) return false;
		bool b = false;
		Bounds bounds = physicsbody.Bounds;
		// A zero-distance box cast over the body bounds finds every overlapping collider on the
		// Interactables layer.
		RaycastHit2D[] r = Physics2D.BoxCastAll(bounds.center, bounds.size, 0, Vector2.zero, 0, LayerMask.GetMask("Interactables"));
		for(int i = 0; i < r.Length; ++i) {
			InteractableObject[] o = r[i].collider.GetComponents<InteractableObject>();
			if(o.Length > 0) {
				foreach(InteractableObject obj in o) {
					obj.interact(this);
				}
				b = true;
			}
		}
		return b;
	}
	
	private Vector2 applySlope(Vector2 v) {
		// The line runs horizontally forward from just above the pivot, so it hits rising ground
		// ahead rather than the floor below.
		Vector3 offset = new Vector3(0, 0.06f, 0);
		RaycastHit2D hit = Physics2D.Linecast(
			transform.position + offset, 
			transform.position + new Vector3(slopeRaycastLength * Facing, 0, 0),
			groundLayers);
		if(hit.collider == null) return v;
		
		float angle = Vector2.Angle(hit.normal, Vector2.up);
		if(angle <= 0 || angle > maxSlope) return v;
		else {
			angle *= Mathf.Deg2Rad;
			// Speed is split along the slope; e.g. v.x 4 at 30° gives (3.46, 2). Using the
			// absolute value keeps y upward either way.
			return new Vector2(Mathf.Cos(angle) * v.x, Mathf.Sin(angle) * Mathf.Abs(v.x));
		}
	}
	
	protected void FixedUpdate() {
		OnFixedUpdate();
	}
	
	protected virtual void LateUpdate() {
		if(lockFacing && faceTarget == null) {
			resetFacing();
		} else if(lockFacing && IsControllable && Vector2.Distance(actor.Head.position, faceTarget.position) > 2) {
			facePoint(faceTarget.position);
		}
	}
	
	protected void groundUpdate() {
		// Without a FloorDetector the character always counts as grounded.
		grounded = groundDetector != null ? groundDetector.isColliding() : true;
	}
	
	private System.Collections.IEnumerator move_to(Vector3 position, float dist) {
		// Only x distance is checked, so the coroutine ends at the right column even if y differs.
		while(!locationReached(position, dist)) {
			moveTowards(position);
			yield return null;
		}
		standStill();
	}
	
	private System.Collections.IEnumerator delayedFall() {
		yield return new WaitForSeconds(delayedFallTime);
		// Rechecking after the wait cancels the penalty if the body landed or jumped meanwhile;
		// otherwise maxJumps - 1 air jumps remain.
		if(!grounded && jumpsLeft == maxJumps) {
			if(rigid_body.velocity.y < 0) {
				jumpsLeft = maxJumps - 1;
				actor.IsAirborne = true;
			}
		}
	}
	#endregion
}

/*
 * Adds health, attacks, hit-stun and invulnerability to Character. attackSwing loads an Attack
 * into the actor's weapon, hooks floating damage text onto its hit callback and starts the
 * attack's cooldown. takeDamage runs that callback, applies knockback, flash and stun, and
 * subtracts health. It then either calls death or starts a short invulnerability window. While
 * stunned, movement, facing and the normal update are skipped apart from landing checks.
 */
using UnityEngine;

public class Combatant : Character, I_Destructible, I_Vulnerable {
	#region Constants
	protected const int ft_damage = 0;
	protected const float invulnerabilityTime = 0.5f;
	#endregion
	
	#region Serialized Fields
	public Attack[] attacks;
	public bool isNeutral; //Not a friend but not an enemy either, can be attacked accidentally
	[SerializeField] protected int health;
	[SerializeField] protected int maxHealth;
	#endregion
	
	#region Fields
	protected bool isDead;
	
	protected int currentAttack;
	
	protected bool canAttack = true;
	
	protected Timer invulnerability = new Timer(invulnerabilityTime);
	/// <summary>
	/// Starts with a tiny duration; takeDamage restarts it with each hit's stun length.
	/// </summary>
	protected Timer stunTimer = new Timer(0.01f);
	#endregion
	
	#region System Flags
	public virtual bool CanAttack {
		// Also needs a weapon on the Actor and at least one attack.
		get { return canAttack && !IsStunned && attacks.Length > 0 && actor.HasWeapon; }
		set { canAttack = value; }
	}
	public override bool IsControllable {
		get { return base.IsControllable && !IsDead; }
		set { controlEnabled = value; }
	}
	//===================
	public bool IsInvulnerable {
		get { return invulnerability.isActive(); }
		// Setting true starts an unending timer, so invulnerability lasts until set false.
		set { if(value) invulnerability.startTimer(float.PositiveInfinity);
			else invulnerability.endTimer(); }
	}
	public bool IsStunned {
		get { return stunTimer.isActive(); }
	}
	public bool IsDead {
		get { return isDead; }
	}
	#endregion

	#region Statistics
	public int Health {
		get { return health; }
		set { health = value; }
	}
	public int MaxHealth {
		get { return maxHealth; }
		set { maxHealth = value; }
	}
	public float PercentHealth {
		// Health is cast first, so 5 of 10 gives 0.5 rather than 0.
		get { return (float)health / maxHealth; }
	}
	#endregion
	
	#region Initialization
	protected override void OnAwake() {
		base.OnAwake();
		invulnerability.initialize();
		stunTimer.initialize();
	}
	#endregion
	
	#region Methods
	public virtual bool attackSwing(int index, Rigidbody2D target) {
		// Rejects bad indices and attacks still on cooldown before touching the weapon.
		if(index < 0 || index >= attacks.Length || !CanAttack || attacks[index].cooldown.isActive()) return false;
		actor.Weapon.load(attacks[index]);
		// Clearing OnHit before adding keeps exactly one damage-text handler per swing.
		actor.Weapon.Damage.OnHit = null;
		actor.Weapon.Damage.OnHit += onHit_damageText;
		actor.Weapon.MissileTarget = target;
		actor.setAnimatorTrigger(attacks[index].animationName);
		attacks[index].cooldown.startTimer();
		return true;
	}
	
	public Transform getTransform() { return transform; }

	public virtual void takeDamage(Damage damage, GameObject source) {
		if(IsInvulnerable || IsDead) return;
		
		if(damage.OnHit != null) {
			damage.OnHit(this, damage);
			// Cleared after running so the same Damage object shows its text only once.
			damage.OnHit = null;
		}
		
		rigid_body.addForceFromPosition(damage.force, damage.position);
		
		damage.playHurtSounds(transform);
		actor.applyGradient(damage.flash, damage.flashTime);
		// A weaker stun never shortens a longer one already running.
		if(damage.hitStun > stunTimer.getTimeLeft()) stunTimer.startTimer(damage.hitStun);
		
		health -= damage.amount;
		if(health <= 0) {
			death();
		} else {
			invulnerability.startTimer(invulnerabilityTime);
		}
	}
	#endregion
	
	#region Overridden Methods
	protected override void movement(Vector2 input) {
		if(IsStunned) {
			actor.IsWalking = false;
			return;
		}
		base.movement(input);
	}
	
	protected override void OnUpdate() {
		actor.IsStunned = IsStunned;
		if(IsStunned) {
			// Stunned characters still refill jumps on landing but skip the ledge check and base
			// update.
			groundUpdate();
			if(grounded) OnLand();
			return;
		}
		base.OnUpdate();
	}
	
	protected override void LateUpdate() {
		if(IsStunned) return;
		base.LateUpdate();
	}
	#endregion
	
	#region Event Methods
	protected virtual void onHit_damageText(Combatant c, Damage d) {
		// Shows the amount followed by "!" only when a floating text kit has that element.
		if(ft_kit != null && ft_kit.elementExists(ft_damage)) {
			FloatingTextSettings s = new FloatingTextSettings(ft_kit.getElement(ft_damage));
			s.defaultText = d.amount + "!";
			FloatingText.createAt(c.actor.Overhead.position, s);
		}
	}
	#endregion
	
	#region Death & Destruction
	public virtual void death() {
		isDead = true;
		controlEnabled = false;
		
		if(actor.HasWeapon)
			actor.Weapon.endAttack();
		actor.bodyExplosionEffect(rigid_body.worldCenterOfMass, rigid_body.velocity);
		// Kinematic body and disabled colliders stop the corpse interacting while the death effect
		// plays before Destroy.
		rigid_body.isKinematic = true;
		
		physics_body.enableColliders(false);
		
		SpawnItems[] s = GetComponentsInChildren<SpawnItems>();
		if(s != null) {
			foreach(SpawnItems i in s) i.spawnAll();
		}
		
		Destroy(gameObject, actor.deathEffectDuration);
	}
	#endregion
}

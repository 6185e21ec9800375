/*
 * Dash triggered by the dash button or by a double tap in one direction. The dash sets a fixed
 * horizontal velocity shaped by speedOverLifetime, swaps in its own gravity scale, and turns off
 * player collisions with NPCs and missiles until dashLifetime ends. Player control stays locked
 * until controlOverrideTime ends, and the cooldown starts only then. A dash attempted during
 * cooldown only makes the cooldown icon flash.
 */
using UnityEngine;

public class PlayerAbility_Passive_Dash : PlayerAbility {

	public Player controlledEntity;

  public string animationName;
  public float speed;
  public float gravityScale;
  public AnimationCurve speedOverLifetime;
  public Gradient colorOverLifetime;

	public Timer dashLifetime;
  public Timer controlOverrideTime;
  public Timer doubleTapTime;
  public Timer cooldown;

	public SpawnedPrefab dashParticles;
  public SoundEffect soundEffect;

  private bool isDashing = false;
  private bool isControlLocked = false;
  private float direction;
  //1 = right input, -1 = left input
  private int doubleTapInput;
  private float defaultGravityScale;

	private Rigidbody2D rigid_body;
	private UI_Icon cooldownIcon;

  void Start() {
		controlledEntity = Player.main;
		rigid_body = controlledEntity.rigid_body;

		dashLifetime.initialize();
		controlOverrideTime.initialize();
		doubleTapTime.initialize();
		cooldown.initialize();
  }

  void OnLevelWasLoaded(int level) {
    controlledEntity = Player.main;
    rigid_body = controlledEntity.GetComponent<Rigidbody2D>();
  }
	
	void Update () {
    if(controlledEntity.IsDead || Cinematic.CinematicMode) {
			if(isDashing)endDash();
			return;
		}

    if(InputManager.DashDown() && !isControlLocked && controlledEntity.IsControllable) {
			tryDash(Player._Transform.lossyFacing().x);
		}	else if(InputManager.DirectionalTapLeft() && !isControlLocked && controlledEntity.IsControllable) {
			// The first tap starts the window. A tap in a different direction while the window is
			// open only records that direction and does not restart it.
			if(!doubleTapTime.isActive()) {
				doubleTapTime.startTimer();
			} else if(doubleTapInput == -1) {
				doubleTapTime.endTimer();
				tryDash(doubleTapInput);
			}
      doubleTapInput = -1;
    } else if(InputManager.DirectionalTapRight() && !isControlLocked && controlledEntity.IsControllable) {
			if(!doubleTapTime.isActive()) {
				doubleTapTime.startTimer();
			} else if(doubleTapInput == 1) {
				doubleTapTime.endTimer();
				tryDash(doubleTapInput);
			}
      doubleTapInput = 1;
    }


    OnDashUpdate();
  }

	private void tryDash(float dir) {
		// Blocked when abilities are disabled, whether or not the cooldown is running.
		if(!controlledEntity.CanUseAbilities) return;

    if(!cooldown.isActive()) {
      dash(dir);
    } else if(cooldownIcon != null) {
			cooldownIcon.gameObject.GetComponent<Animator>().SetTrigger("Alert");
		}
	}

  private void dash(float dir) {
		if(!controlledEntity.IsControllable) return;
    // Any direction value becomes 1 or -1, so facing x 0 dashes right.
    dir = (dir < 0) ? -1 : 1;

    Player.main.stopHanging();

    direction = dir;
    dashLifetime.startTimer();
    controlOverrideTime.startTimer();
    enableControl(false);
    isDashing = true;
    // The gravity scale is saved so endDash can restore it.
    defaultGravityScale = rigid_body.gravityScale;
    rigid_body.gravityScale = gravityScale;

		//spawn the dash particles
		Vector3 temp_rotation = dashParticles.prefab.transform.rotation.eulerAngles;
		// The effect is flipped 180 degrees about y relative to the prefab and parented to the
		// player so it follows the dash.
		temp_rotation.y += 180f;
		Transform effect = dashParticles.spawn(rigid_body.worldCenterOfMass, Quaternion.Euler(temp_rotation)).transform;
		effect.parent = controlledEntity.transform;
    //turn off collisions with enemies
    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("NPC"), true);
    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Missile"), true);

		//apply the color overlifeime
		controlledEntity.actor.applyGradient(colorOverLifetime, dashLifetime.time);
		soundEffect.Play(controlledEntity.transform);
  }

  private void enableControl(bool ToF) {
    isControlLocked = !ToF;
		// Control is never handed back to a dead player.
		controlledEntity.IsControllable = ToF && !controlledEntity.IsDead;
    controlledEntity.actor.setAnimatorBool(animationName, !ToF);
  }

  private void OnDashUpdate() {
    if(isDashing) {
			// Fraction of the dash elapsed: for a time of 0.5 and 0.2 left, t = 1 - 0.4 = 0.6. A
			// zero length gives 0 and avoids dividing by zero.
			float t = dashLifetime.time > 0 ? Mathf.Clamp01(1 - dashLifetime.getTimeLeft() / dashLifetime.time) : 0;

			// Vertical velocity is forced to 0 for the whole dash.
			rigid_body.velocity = new Vector2(speed * direction * speedOverLifetime.Evaluate(t), 0f);

      //if the dash has run its course, set isDashing to false and remove components created by dash
      if(!dashLifetime.isActive()) {
        endDash();
      }
    }
		//if the player is regaining control, check if the override is up and regain control
		if(isControlLocked && !controlOverrideTime.isActive()) {
			startCooldown();
			enableControl(true);

		}
  }

  /// <summary>
  /// Restores collisions, gravity and the animator flag but not control, which OnDashUpdate hands
  /// back.
  /// </summary>
  private void endDash() {
    isDashing = false;
    //enable enemy collisions
    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("NPC"), false);
    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Missile"), false);
    rigid_body.gravityScale = defaultGravityScale;
    controlledEntity.actor.setAnimatorBool(animationName, false);
  }

  private void startCooldown() {
    cooldown.startTimer();
    // The returned icon is kept so a dash tried during cooldown can trigger its Alert animation.
    cooldownIcon = UI_CooldownBar.main.addIcon(new UI_Icon(abilityName, icon), cooldown);
  }
}

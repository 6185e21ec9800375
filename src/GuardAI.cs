/*
 * A guard driven by its brain that reacts to sight, noise and damage. Seen threats go through
 * tryDetectThreat and, if visible, OnDetectThreat, which maxes alertLevel, locks out further
 * detection and alerts, pushes threatDetectedState and plays the detect effect after a delay.
 * Noise, from alertAllInArea or tryAlert, adds to alertLevel, and crossing the next whole number
 * pushes the alert state picked by the level. Damage tries to detect a player source and, when the
 * attacker cannot be seen, pushes cantSeeDamageSourceState. The child ThreatDetectors follow the
 * head's rotation and are switched off on death.
 */
using System.Collections.Generic;
using UnityEngine;
using AIBehaviours;

public class GuardAI : StateBasedAI
{
	
	/* ========================================================================== *
	 *                                   Constants                                *
	 * ========================================================================== */
	public const int NPC_LAYER_MASK = 1073742848;
	

	private const string sfx_detect = "detect";
	private const string sfx_alert = "alert";
	private const string vfx_detect = "vfx_detect";
	private const string vfx_alert = "vfx_alert";

	private const float detect_effect_dur = 1f;
	/// <summary>
	/// This is scaled by reactionTime before the detect effect plays.
	/// </summary>
	private const float detect_delay = 0.1f;

	/// <summary>
	/// This is the level alertLevel is set to on detection.
	/// </summary>
	private const float max_alert_level = 3f;

	/// <summary>
	/// These two distances scale the alert delay in OnAlert.
	/// </summary>
	private const float alert_distance_min = 3f;
	private const float alert_distance_max = 6f;
	private const float alert_delay = .3f; // seconds
	private const float alert_time = 4f;

	private const float lost_threat_time = 6f;

	/* ------------------------------- Inspector ------------------------------ */

	/// <summary>The state to transition to when threat is detected.</summary>
	public CharacterState threatDetectedState;

	/// <summary>The state to return to if threat was lost.</summary>
	public CharacterState threatLostState;

	/// <summary>The state to transition to when the damage source can't be seen.</summary>
	public CharacterState cantSeeDamageSourceState;

	/// <summary>The states the guard uses when alerted.</summary>
	public CharacterState[] alertStates;

    /// <summary>Determines behavior when alerted.</summary>
    [Tooltip("Determines behavior when alerted.")]
    public float alertLevel;
	/// <summary>
	/// This multiplies both the detect-effect delay and the alert delay.
	/// </summary>
	public float reactionTime;
	

	/* ------------------------------ Flags-Member ---------------------------- */
	
	protected bool canDetectThreat = true;
	protected bool canBeAlerted = true;
	protected bool enGarde = false;


	Timer ignoreAlerts = new Timer(1f);	// prevents going into alert twice upon taking 1 damage, but reduced 2 alert levels



    /* ============================== Properties ============================== */


    public ThreatDetector[] threatDetectors { get; set; }
    
    /// <summary>
    /// This is an exact type match, so a subclass of AIBehaviour_Flee as the active state does not
    /// count.
    /// </summary>
    public bool IsFleeing { get { return brain.ActiveStateType == typeof(AIBehaviour_Flee); } }

	public bool EnGarde {
		
		get { return enGarde; }
		set {
			enGarde = value;
			// The actor's angry flag is kept in step with enGarde.
			actor.IsAngry = value;
		}
	}
	
	/// <summary>
	/// True only while the brain's active state is one of the alertStates.
	/// </summary>
	public bool IsAlerted { get { return alertStates != null && System.Array.IndexOf(alertStates, brain.ActiveState) >= 0; } }
	public bool CanBeAlerted {
		// An alert is refused while the flag is off, while stunned, or while ignoreAlerts is
		// running after the last alert.
		get { return canBeAlerted && !IsStunned && !ignoreAlerts.isActive(); }
		set { canBeAlerted = value; }
	}


	public bool CanDetectThreat { 
		get { return canDetectThreat && !IsDead; }
		set { canDetectThreat = value; }
	}




	/* ==================================================================================== *
	 *
	 *                                       Unity Functions
	 *
	 * ==================================================================================== */	

	

	/* ------------------------------- Initialization ------------------------------- */
	protected override void OnAwake() {
	
    	base.OnAwake();

    	// The detectors are gathered once. Unity's default here skips inactive children, and
    	// detectors added later are not tracked.
    	threatDetectors = GetComponentsInChildren<ThreatDetector>();
	}
    
	/* ---------------------------- Alert Function --------------------------- */
	public static bool alertAllInArea(Transform center, float radius, float noiseLevel) {

		// A cast with zero direction and distance acts as an overlap test at the centre. One guard
		// with several colliders can be hit several times, so the set makes each guard count once.
		RaycastHit2D[] hits = Physics2D.CircleCastAll(center.position, radius, Vector2.zero, 0, NPC_LAYER_MASK);

		HashSet<GuardAI> guards = new HashSet<GuardAI>();

		bool alerted = false;

		foreach (var h in hits) {
		
			// The GuardAI must be on the same object as the hit collider.
			GuardAI g = h.collider.GetComponent<GuardAI>();

			if (g != null && !guards.Contains(g)) {

				guards.Add(g);

				// A guard must hear the centre, with no sound-blocking layer in between, and
				// accept the alert. The method returns true if any guard does.
				if (g.isAudible(center.position) && g.tryAlert(center, noiseLevel)) alerted = true;	
			}
		}

		return alerted;
	}

	/* ==================================== Attack =============================== */
	public override void takeDamage(Damage damage, GameObject source)
	{
		base.takeDamage(damage, source);
		// This runs after base.takeDamage, so its checks see whatever the base changed.
		OnTakeDamage(damage, source);
	}
    
	/* ==================================================================================== *
	 *
	 *                                      Custom Functions
	 *
	 * ==================================================================================== */
    
    /// <summary>Detects threat if no line-of-sight obstruction stands between the guard and the detected.</summary>
    /// <param name="detected">The Combatant to detect.</param>
    /// <param name="stealthDetection">Whether to ignore stealth status.</param>
    public void tryDetectThreat(Combatant detected, bool stealthDetection) {
		
		// Detection is skipped when this guard is stunned, when the target is itself, unseen or
		// dead, or when the target is stealthed and stealthDetection is false.
		if (!canDetectThreat || IsStunned || detected == this || !isVisible(detected) ||
            detected.IsDead || detected == null || (detected.IsStealthed && !stealthDetection)) return;

		detectThreat(detected);
	}

	public bool tryAlert(Vector3 position, float noiseLevel) {

		// Alert states take a Transform, so a temporary one is made at the position and destroyed
		// after 1 second. States that hold it longer lose it.
		Transform alertTransform = Utils.newTransform(position);
		Destroy(alertTransform.gameObject, 1f);

		return tryAlert(alertTransform, noiseLevel);
	}

	/// <summary>Attempts to alert the guard which determines how the guard will react to the noise, depending on alertLevel.</summary>
	/// <param name="noiseLevel">The amount to increase the alert level.</param>
	public bool tryAlert(Transform location, float noiseLevel) {

		if (!CanBeAlerted) return false;

		// max is the next whole level above the current one. At 1.5 with noise 0.6: max 2, new
		// level 2.1, so OnAlert runs. At 0.2 with noise 0.5: max 1, new level 0.7, so no alert
		// fires.
		float max = Mathf.Floor(alertLevel + 1);

		alertLevel += noiseLevel;

		if (alertLevel >= max) OnAlert(location);
        // The method returns true whenever the noise was accepted, even if no alert fired.
        return true;
    }

	public bool attackIfAble(Combatant target) {
		// The first attack in range wins, so array order sets priority.
		int toAttack = getBestAttack(target);
		if (toAttack < 0) return false;
		return attackSwing(toAttack, target.rigid_body);
	}


	public override void death() {

		foreach (var d in threatDetectors) {
            d.gameObject.SetActive(false);
		}

		base.death();
	}



	/* ==================================================================================== *
	 *
	 *                                        Event Functions
	 *
	 * ==================================================================================== */
	
	protected virtual void OnTakeDamage(Damage damage, GameObject source) {
		
		// A non-player source gives null here, which detectThreat ignores.
		if (canDetectThreat && !IsDead) detectThreat(source.GetComponent<Player>());

		Vector3 attackerLocation = source.transform.position;
		// The attacker's head is used when it is a Combatant, so the sight check aims at the head
		// rather than its origin.
		if (source.GetComponent<Combatant>() != null) attackerLocation = source.GetComponent<Combatant>().actor.Head.position;

		// A hit from an unseen source pushes the search state, handed the attacker (a Combatant, else
		// the source's transform), unless the guard is fleeing.
		if (!IsFleeing && !isVisible(attackerLocation) && cantSeeDamageSourceState != null) {
			if (source.GetComponent<Combatant>() != null) cantSeeDamageSourceState.sendInfo(source.GetComponent<Combatant>());
			else cantSeeDamageSourceState.sendInfo(source.transform);
			brain.addState(cantSeeDamageSourceState);
		}
    }

	
	protected virtual void OnDetectThreat(Combatant detected) {

		// Both stay off until the CanDetectThreat and CanBeAlerted setters turn them back on.
		canDetectThreat = false;
		canBeAlerted = false;
		
		alertLevel = max_alert_level;

		// Count detections by the player for the level
		if (detected == Player.main) LevelManager.current.timesDetected ++;

		threatDetectedState.sendInfo(detected);
		brain.addState(threatDetectedState);
		// With reactionTime 2, the detect effect plays 0.2 seconds later.
		brain.wait(detect_delay * reactionTime, playDetectedEffect);
	}
	
	protected virtual void OnAlert(Transform location) {

		// With no alert states, nothing happens and ignoreAlerts is not started.
		if (alertStates == null || alertStates.Length < 1) return;

		ignoreAlerts.startTimer();
		playAlertEffect();


		// The index is floor(alertLevel - 1), clamped. Level 2.1 picks alertStates[1]; level 3
		// with two states clamps to index 1.
		int alertIndex = Mathf.Clamp(Mathf.FloorToInt(alertLevel - 1), 0, alertStates.Length - 1);
		
		alertStates[alertIndex].sendInfo(location);
		brain.addState(alertStates[alertIndex]);

		// t = (distance - 3) / 6, clamped to 0..1. A distance of 6 gives 0.5, 9 or more gives 1,
		// and 3 or less gives 0, so closer noise means less delay.
		float t = Mathf.Clamp01((Vector2.Distance(transform.position, location.position) - alert_distance_min) / alert_distance_max);

		brain.wait(alert_delay * reactionTime * t);
	}


	/* ==================================================================================== *
	 *
	 *                                        Private Functions
	 *
	 * ==================================================================================== */

	/* ======================================= Alert ==================================== */

	
	
	protected override Quaternion angleHead(float angle, float speed = Mathf.Infinity) {
        
        // Detectors copy the head rotation so sight follows the look.
        var targetRotation = base.angleHead(angle, speed);

		foreach (var d in threatDetectors) {
			d.transform.rotation = targetRotation;
		}

		return targetRotation;
    }

	/* --------- Effects ---------- */

	protected void playDetectedEffect() {
		if (IsDead) return;
		actor.playEffect(vfx_detect, transform, actor.Overhead.position);
		actor.playSound(sfx_detect);
	}

	protected void playAlertEffect() {
		if (IsDead) return;
		actor.playEffect(vfx_alert, transform, actor.Overhead.position);
		actor.playSound(sfx_alert);
	}



	#region ------------------------------------------- Detected Functions -------------------------------- */
	/// <summary>
	/// This re-checks visibility because the damage path calls it without the checks in
	/// tryDetectThreat.
	/// </summary>
	private void detectThreat(Combatant detected) {
		if(detected == null) return;

		if (isVisible(detected)) OnDetectThreat(detected);
    }

	
	#endregion Detection Functions


	#region ------------------------------------------ Attack Functions ------------------------------------- */

	int getBestAttack(Combatant target) {

        for (int i = 0; i < attacks.Length; i++) {

            if (attacks[i].inRange(rigid_body.worldCenterOfMass, target.rigid_body.worldCenterOfMass)) {
                return i;
            }
        }

        // -1 tells attackIfAble that no attack reaches.
        return -1;
    }
    #endregion Attack Functions
}

/*
 * Makes the guard flee a threat while repeatedly calling for help to other guards. sendInfo
 * records the threat and its position as the alert location before OnEnter; when no runToPoint is
 * set, OnEnter derives a temporary flee point from that location. After startDelay, the guard runs
 * to its target, and every frequency interval it plays a sound and alerts other guards in range
 * that can hear it. duration restarts whenever the guard moves or re-flees, so the state ends only
 * after the guard has stood still for that long.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_RunForHelp : AIStateBehaviour<GuardAI> 
	{
		private const float MOVE_SLACK = 0.5f;
		private const int layerMask = 1024;

		public Transform runToPoint;
		// How far away the AI should flee from a visible threat (only used if no flee point is set)
		public float fleeDistance;
		// How far away guards can be from the sound to respond to the call for help
		public float callForHelpRadius;
		// The sound emitted when calling for help
		public SoundEffect callForHelpAudio;
		// How often the AI emits the call for help sound
		public Timer frequency;
		// How long the AI should call for help before re-arming
		public Timer duration;
		// How long before the AI starts moving
		public Timer startDelay;

		private Transform move_target;
		private Transform threat;
		private Vector3 alertLoc;
		private bool no_point_specified;


		private bool exitConditions()
		{
			if (!duration.isActive ()) {
				AI.Brain.removeState ();
				return true;
			}
			return false;
		}

		public override void sendInfo<T> (T info)
		{
			if (info is Transform) {
				Transform t = info as Transform;
				threat = t;
				alertLoc = threat.position;
			} else if (info is GameObject) {
				GameObject g = info as GameObject;
				threat = g.transform;
				alertLoc = threat.position;
			} else if (info is Component) {
				Component c = info as Component;
				threat = c.transform;
				alertLoc = threat.position;
			} else {
				base.sendInfo<T> (info);
			}
		}
			
		public override void OnEnter()
		{
			AI.CanBeAlerted = false;
			AI.CanDetectThreat = false;
			AI.EnGarde = true;
			AI.CheckPathing = true;
			AI.Speed = AI.RunSpeed;
			AI.resetFacing ();
			AI.physics_body.ignoreCollision(Player._PhysicsBody, true);
			duration.startTimer ();
			frequency.startTimer ();
			startDelay.startTimer ();
			no_point_specified = runToPoint == null;
			if(no_point_specified) {
				move_target = Utils.newTransform (getFleePoint (alertLoc));
			} else {
				move_target = runToPoint;
			}
		}
			
		public override void OnExit()
		{
			AI.physics_body.ignoreCollision (Player._PhysicsBody, false);
			AI.CheckPathing = false;
			// The target is destroyed only when it is the temporary transform made in OnEnter,
			// never when it is the assigned runToPoint.
			if (move_target != null && move_target != runToPoint) {
				Destroy (move_target.gameObject);
			}
		}
			
		public override void OnUpdate()
		{
			if(exitConditions()) {
				return;
			}
			if(!frequency.isActive () && !startDelay.isActive ()) {
				callForHelp (AI.actor.Head.position);
			}
		}

		public override void OnFixedUpdate()
		{
			if(AI.locationReached(move_target.position, MOVE_SLACK)) {
				// After arriving, a guard with no assigned point that is still within fleeDistance
				// of a visible threat picks a new flee point and keeps running.
				if(no_point_specified && threat != null 
					&& AI.locationReached(threat.position, fleeDistance) 
					&& AI.isVisible(threat.position)) 
				{
					move_target.position = getFleePoint (threat.position);
					duration.startTimer ();
				} else {
					AI.standStill ();
				}
			} else if (AI.HasSafePath && !startDelay.isActive ()) {
				AI.moveTowards (move_target.position);
				duration.startTimer ();
			} else {
				AI.standStill ();
			}
		}

		private Vector3 getFleePoint(Vector3 fromPoint)
		{
			// The sign of the x difference points away from the source; a guard at x 2 fleeing a
			// threat at x 5 with fleeDistance 4 targets x -2.
			Vector3 relative = new Vector3 (fleeDistance * Mathf.Sign (AI.transform.position.x - fromPoint.x), 0, 0);
			return AI.transform.position + relative;
		}

		private void callForHelp(Vector2 center)
		{
			callForHelpAudio.Play (AI.transform);
			frequency.startTimer ();
			// A zero-distance circle cast acts as an overlap test, returning every collider on the
			// masked layers within callForHelpRadius of the caller's head.
			RaycastHit2D[] raycasts = Physics2D.CircleCastAll (center, callForHelpRadius, Vector2.zero, 0, layerMask);
			List<GuardAI> alertedAIs = new List<GuardAI> (raycasts.Length);
			for(int i=0; i<raycasts.Length; i++) {
				GuardAI g = raycasts [i].collider.GetComponent<GuardAI>();
				// The list keeps a guard with several colliders from being alerted more than once,
				// and the caller never alerts itself.
				if(g != null && g != AI && !alertedAIs.Contains(g) && g.isAudible (center)) {
					alertedAIs.Add (g);
					g.tryAlert (alertLoc, callForHelpAudio.alertLevel);
				}
			}
		}
	}
}

/*
 * Sends the guard running from danger, either to an assigned point or to a temporary point built
 * behind it, and then removes the state through the brain. From OnEnter until OnExit, threat
 * detection and alerts stay off and collisions with the player are ignored; OnExit restores the
 * collisions. OnFixedUpdate restarts the duration timer on every step the guard moves, so a timed
 * flee counts only from when the guard stops. With no positive duration, the state ends on arrival
 * or once no safe path exists.
 */
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_Flee : AIStateBehaviour<GuardAI> 
	{
		private const float POSITION_SLACK = 0.25f;

		[Tooltip("Optional arbitrary point to flee to.")]
		public Transform fleePoint;
		[Tooltip("If no flee point is set, the AI will flee this far in the opposite direction.")]
		public float fleeDistance;
		[Tooltip("Optional minimum time the flee state will last. If 0, state will end upon arrival at flee point.")]
		public Timer duration;

		private Transform movement_target;
		private Transform tempFleePoint;

		private bool exitConditions ()
		{
			if (duration.time > 0 && !duration.isActive ()) {
				AI.Brain.removeState ();
				return true;
			}

			if(duration.time <= 0 && (AI.locationReached (movement_target.position, POSITION_SLACK) || !AI.HasSafePath)) {
				AI.Brain.removeState ();
				return true;
			}
			return false;
		}

		public override void OnEnter()
		{
			AI.EnGarde = true;
			AI.CanDetectThreat = false;
			AI.CanBeAlerted = false;
			AI.Speed = AI.RunSpeed;
			AI.CheckPathing = true;
			AI.resetFacing ();
			movement_target = fleePoint == null ? createFleePoint () : fleePoint;
			AI.faceTowards (movement_target.position);
			AI.physics_body.ignoreCollision(Player._PhysicsBody, true);
			duration.startTimer ();
		}

		public override void OnExit()
		{
			AI.physics_body.ignoreCollision(Player._PhysicsBody, false);
			// Only the temporary point is destroyed, because tempFleePoint is set only by
			// createFleePoint; an assigned fleePoint is left alone.
			if (tempFleePoint != null) Destroy (tempFleePoint.gameObject);
		}

		public override void OnUpdate()
		{

			if (exitConditions()) return;
		}


		public override void OnFixedUpdate()
		{
			if (movement_target != null && !AI.locationReached (movement_target.position, POSITION_SLACK) && AI.HasSafePath) {
				AI.moveTowards (movement_target.position);
				duration.startTimer ();
			} else {
				AI.standStill ();
			}
		}

		private Transform createFleePoint()
		{
			tempFleePoint = new GameObject ().transform;
			tempFleePoint.position = AI.transform.position;
			// The point lies fleeDistance times the facing value behind the guard on x; with
			// fleeDistance 5 and Facing 1 it lands 5 units to the left.
			tempFleePoint.position += new Vector3 (fleeDistance * -AI.Facing, 0, 0);
			return tempFleePoint;
		}
	}
}

/*
 * Chases to where a lost threat was last seen and waits there for it to reappear. The threat
 * Combatant must be passed through sendInfo before OnEnter, which copies its position into a
 * temporary transform that OnExit destroys. While the guard is farther than runToDistance plus
 * slack on x and has a safe path, each physics step moves it closer and restarts the wait timer.
 * As a result, the wait counts only from when the guard stops.
 */
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_LostThreat : AIStateBehaviour<GuardAI> 
	{
		private const float RUN_TO_SLACK = 0.25f;

		[Tooltip("How long should we wait for the threat to return?")]
		public Timer waitTime;
		[Tooltip("How close the AI wants to be to the last known threat position.")]
		public float runToDistance;

		private Combatant threat;
		private Transform lastThreatPosition;

		private bool exitConditions()
		{
			if(!waitTime.isActive ()) {
				AI.Brain.removeState ();
				return true;
			}
			// If the threat becomes visible again, it is handed to the threat-detected state and
			// the brain transitions there instead of timing out.
			if(AI.isVisible (threat)) {
				AI.threatDetectedState.sendInfo<Combatant> (threat);
				AI.Brain.transitionTo (AI.threatDetectedState);
				return true;
			}
			return false;
		}

		public override void sendInfo<T> (T info)
		{
			Combatant c = info as Combatant;
			if (c != null) {
				threat = c;
			} else {
				base.sendInfo<T> (info);
			}
		}

		public override void OnEnter ()
		{
			AI.EnGarde = true;
			AI.CanDetectThreat = false;
			AI.CanBeAlerted = false;
			AI.CheckPathing = true;
			lastThreatPosition = Utils.newTransform (threat.transform.position);
			waitTime.startTimer ();
			AI.Speed = AI.RunSpeed;
			AI.lockFacingTo (lastThreatPosition);
		}

		public override void OnExit ()
		{
			if (lastThreatPosition != null) {
				Destroy (lastThreatPosition.gameObject);
			}
		}

		public override void OnUpdate ()
		{
			if (exitConditions ()) {
				return;
			}


		}

		public override void OnFixedUpdate ()
		{
			if (lastThreatPosition != null && AI.HasSafePath) {
				if (Mathf.Abs (AI.transform.position.x - lastThreatPosition.position.x) > runToDistance + RUN_TO_SLACK) {
					AI.moveTowards (lastThreatPosition.position);
					waitTime.startTimer ();
					AI.CheckPathing = true;
					return;
				}
			} 
			AI.CheckPathing = false;
			AI.standStill ();	
		}


	}
}

/*
 * Registers itself with the shield singleton as a power source while enabled, and reports its
 * death when disabled. Once the state is entered, each time attackCooldown runs out it aims
 * attackState at the player and adds it to the brain alongside this state. Independently of the
 * state machine, Update draws a line from the shield to this object whose end colours and widths
 * follow curves over the repeating cycleTime.
 */
using UnityEngine;

namespace AIBehaviours
{
	// Entity that follows the boss around and attacks
	// Used in the Nicodemus encounter
	public class AIBehaviour_ShadowGem : AIStateBehaviour<StateBasedAI>
	{
		public Timer attackCooldown;
		public CharacterState attackState;
		public LineRenderer lineRenderer;
		public Gradient[] cycleColors;
		public AnimationCurve cycleScaleStart;
		public AnimationCurve cycleScaleEnd;
		public Timer cycleTime;
		private Combatant threat;
		private void OnEnable () {
			if (Nicodemus_Shield.main != null) {
				Nicodemus_Shield.main.addPowerSource (gameObject);
			}
		}

		public override void OnEnter ()
		{
			threat = Player.main;
			attackCooldown.startTimer ();
		}

		public override void OnUpdate ()
		{
			if (!attackCooldown.isActive ()) {
				attackState.sendInfo<Combatant> (threat);
				AI.Brain.addState (attackState);
				attackCooldown.startTimer ();
			}
		}
			
		private void OnDisable()
		{
			if (Nicodemus_Shield.main != null) {
				Nicodemus_Shield.main.notifyOfDeath (gameObject);
			}
		}


		private void Update()
		{
			if (!cycleTime.isActive ()) {
				cycleTime.startTimer ();
			}
			if (lineRenderer != null) {
				lineRenderer.SetPositions (new Vector3[] { Nicodemus_Shield.main.transform.position, transform.position });
				// cycleColors must hold at least two gradients: the first sets the start colour
				// and the second the end colour.
				lineRenderer.SetColors (cycleColors [0].Evaluate (cycleTime.getRelativeTime ()), cycleColors [1].Evaluate (cycleTime.getRelativeTime ()));
				lineRenderer.SetWidth (cycleScaleStart.Evaluate (cycleTime.getRelativeTime ()), cycleScaleEnd.Evaluate (cycleTime.getRelativeTime ()));
			}
		}
	}
}

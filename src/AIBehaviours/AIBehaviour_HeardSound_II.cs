using UnityEngine;

namespace AIBehaviours
{
	// Version 2 of the heard sound state, where the AI will run towards the sound source.
	public class AIBehaviour_HeardSound_II : AIBehaviour_HeardSound 
	{
		// The minimum range the AI must be in order to trigger the run to state
		public float minRunToDistance;
		protected Transform sound;

		public override void OnEnter ()
		{
			base.OnEnter ();
			AI.CheckPathing = true;
			AI.Speed = AI.RunSpeed;
			// A temporary transform at the sound position gives lockFacingTo something to track;
			// OnExit destroys it.
			sound = Utils.newTransform (soundLocation);
			AI.lockFacingTo (sound);
		}

		public override void OnExit ()
		{
			base.OnExit ();
			Destroy (sound.gameObject);
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
		}

		public override void OnFixedUpdate ()
		{			
			if (sound != null && AI.HasSafePath && !inRange ()) {
				AI.moveTowards (sound.position);
			} else {
				AI.standStill ();
			}
		}

		private bool inRange()
		{
			// The horizontal stop range grows with height difference: 3 units below with
			// minRunToDistance 1 stops within 3 units horizontally.
			float minrange = Mathf.Max (Mathf.Abs (sound.position.y - AI.transform.position.y), minRunToDistance);
			return Mathf.Abs (sound.position.x - AI.transform.position.x) <= minrange;
		}
	}
}

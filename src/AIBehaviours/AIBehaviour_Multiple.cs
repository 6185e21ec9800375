using UnityEngine;

namespace AIBehaviours
{
	// Add multiple states to the guard at once to blend movements or similar
	public class AIBehaviour_Multiple : AIStateBehaviour<StateBasedAI>
	{
		public CharacterState[] states;

		public override void OnEnter ()
		{
			// This state removes itself first and then pushes every listed state, so it never
			// stays active.
			AI.Brain.removeState ();
			foreach (var state in states) {
				AI.Brain.addState (state);
			}
		}

		public override void OnUpdate ()
		{
		}
	}
}

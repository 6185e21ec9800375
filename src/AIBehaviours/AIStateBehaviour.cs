/*
 * Base for AI states: in Awake, it finds the owning AI of type AIType on this object or a parent.
 * If none is found, it logs a warning and destroys itself, so subclasses must call base.Awake.
 */
using UnityEngine;

namespace AIBehaviours {
	public abstract class AIStateBehaviour<AIType> : CharacterState where AIType: StateBasedAI {

		/// <summary>The AI this behaviour is attached to.</summary>
		protected AIType AI;


		protected AIStateBehaviour() { }


		protected virtual void Awake() {
			
			AI = GetComponentInParent<AIType>();

			if (AI == null) {
				Debug.LogWarning("Warning: No AI of type '" + typeof(AIType).Name + "' found.");
				Destroy(this);
			}
		}
	}
}

using UnityEngine;

namespace AIBehaviours
{
	// This spell hands off the AI to another state, meaning it never ends itself
	// It is done when the state it transitions to is finished
	public class AIBehaviour_StateTransitionSpell : AIBehaviour_CastSpell
	{
		public CharacterState nextState;
		protected Transform target;

		public override void sendInfo<T>(T info)
		{
			if (info is Transform) {
				Transform t = info as Transform;
				target = t;
			} else if (info is GameObject) {
				GameObject g = info as GameObject;
				target = g.transform;
			} else if (info is Component) {
				Component c = info as Component;
				target = c.transform;
			} else {
				base.sendInfo (info);
			}
		}

		/// <summary>
		/// Replaces the base update: once channelling ends it hands off to nextState and never
		/// removes itself.
		/// </summary>
		public override void OnUpdate ()
		{
			channelTimeElapsed += Time.deltaTime;
			if (channelTimeElapsed >= channelTime) {
				AI.actor.setAnimatorBool (spellAnimation, false);
				OnCast ();
			}
		}

		protected override void OnCast()
		{
			nextState.sendInfo(target);
			AI.Brain.transitionTo (nextState);
		}
	}
}

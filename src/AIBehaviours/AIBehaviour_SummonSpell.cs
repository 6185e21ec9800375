/*
 * Spawns the summoned prefab at the target, or at the caster when no target is set. It can
 * optionally parent the new object to that spawn transform, and destroys it after lifespan seconds
 * when lifespan is positive.
 */
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_SummonSpell : AIBehaviour_CastSpell
	{
		public GameObject summoned;
		public Transform target;
		public bool attachToTarget;
		public float lifespan;

		/// <summary>
		/// The target may come as a Transform, a GameObject or any component; anything else goes to
		/// the base handler.
		/// </summary>
		public override void sendInfo<T> (T info)
		{
			Transform t = info as Transform;
			if (t != null) {
				target = t;
				return;
			}

			GameObject g = info as GameObject;
			if (g != null) {
				target = g.transform;
				return;
			}

			Component c = info as Component;
			if (c != null) {
				target = c.transform;
				return;
			}

			base.sendInfo (info);
		}

		protected override void OnCast()
		{
			Transform spawn = target == null ? AI.transform : target;
			GameObject newSummon = Instantiate (summoned, spawn.position, Quaternion.identity);
			if (attachToTarget) {
				newSummon.transform.parent = spawn;
			}
			if (lifespan > 0) {
				Destroy (newSummon, lifespan);
			}
		}
	}
}

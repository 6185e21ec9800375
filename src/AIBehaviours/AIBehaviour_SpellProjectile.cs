/*
 * Casts a fan of missiles at a target and turns the caster toward that target each frame. sendInfo
 * accepts either a Combatant, whose rigidbody is used, or a Rigidbody2D directly.
 */
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_SpellProjectile : AIBehaviour_CastSpell 
	{
		public Transform castPoint;
		public Damage damage;
		public GameObject missile;
		public int numMissiles;
		public float angleDifference;

		protected Rigidbody2D target;

		public override void sendInfo<T> (T info)
		{
			Combatant c = info as Combatant;
			if (c != null) {
				target = c.rigid_body;
				return;
			}

			Rigidbody2D r = info as Rigidbody2D;
			if (r != null) {
				target = r;
				return;
			}
			base.sendInfo<T> (info);
		}

		public override void OnUpdate()
		{
			base.OnUpdate ();
			if (target != null) AI.faceTowards (target.worldCenterOfMass);
		}

		protected override void OnCast()
		{
			float totalWidth = angleDifference * (numMissiles - 1);
			// The fan is centred on the line to the target; with 3 missiles 10 degrees apart and a
			// target at 0 degrees, the total width is 20 and the angles are -10, 0 and 10. Without
			// a target, every missile gets the identity rotation.
			float startAngle = (target == null ? 0 : Utils.lineAngle (castPoint.position, target.worldCenterOfMass)) - (totalWidth / 2);
			for (int i = 0; i < numMissiles; i++) {
				Quaternion rotation = target == null ? Quaternion.identity : Quaternion.Euler (0, 0, startAngle + angleDifference * i);
				GameObject newMissile = Instantiate (missile, castPoint.position, rotation);
				newMissile.GetOrAddComponent<Missile> ().damage = new Damage (damage);
				foreach(var collider in newMissile.GetComponentsInChildren<Collider2D> ())
				{
					AI.physics_body.ignoreCollision (collider, true);
				}
			}
		}
	}
}

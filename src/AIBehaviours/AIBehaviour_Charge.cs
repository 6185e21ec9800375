/*
 * Charge state for a StateBasedAI. sendInfo fixes a direction, and OnEnter sets the charge speed,
 * copies damage onto the weapon and starts the duration timer. Each physics step then pushes the
 * AI along that direction. When the path is unsafe or duration expires, the AI stands still for
 * postWait and then removes itself from the brain.
 */
using UnityEngine;

namespace AIBehaviours {
    public class AIBehaviour_Charge : AIStateBehaviour<StateBasedAI> {
		public string animationBool;
		public string soundEffect;
        public float speed;
        public Timer duration;
        public Timer postWait;
        public Damage damage;

        Vector2 direction;
        bool waiting = false;
        float minDist = 4f;
		
		public override void sendInfo<T>(T info) {
			Vector3 target = AI.transform.position;

            if (info is Transform) {
                Transform t = info as Transform;
                target = t.position;
			} else if (info is GameObject) {
				GameObject g = info as GameObject;
				target = g.transform.position;
            } else if (info is Component) {
                Component c = info as Component;
                target = c.transform.position;
            } else {
                base.sendInfo<T>(info);
            }

            // A target closer than minDist (4 units) makes the AI charge straight along AI.Facing
            // instead of toward it. This also covers info of any other type, which leaves the
            // target at the AI's own position, at distance 0.
            if (Vector2.Distance(target, AI.transform.position) < minDist) {
                direction = new Vector2(AI.Facing, 0f);
            } else {
				direction = (target - AI.transform.position).normalized;
            }
        }

        public override void OnEnter() {
            AI.Speed = speed;
            AI.actor.Weapon.Damage = new Damage(damage);

            AI.resetFacing();
            AI.actor.setAnimatorBool(animationBool, true);
            waiting = false;
            AI.actor.playSound(soundEffect);

            duration.startTimer();
        }

        public override void OnExit() {
            AI.Speed = AI.WalkSpeed;
        }

        bool exitConditions() {
            if (waiting && !postWait.isActive()) {
                AI.Brain.removeState();
                return true;
            }
			return false;
        }

        public override void OnUpdate() {
            // This check runs first, so the state is removed on the first update after postWait
            // finishes.
            if (exitConditions()) {
                return;
            }
            
            if (!waiting) {
                if (!AI.HasSafePath || !duration.isActive()) {
                    waiting = true;
                    AI.actor.setAnimatorBool(animationBool, false);
                    postWait.startTimer();
                }
            }

        }

        public override void OnFixedUpdate() {
            if (!waiting) {
                // Aiming one unit ahead along the fixed direction keeps the heading unchanged,
                // however the target moves.
                AI.moveTowards((Vector2)AI.transform.position + direction);
            } else {
                AI.standStill();
            }
        }
    }
}

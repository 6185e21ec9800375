/*
 * Chase variant that adds a cooldown. If a direct attack inside minRange is not made, it pushes a
 * randomly chosen attack state, primed with the threat, onto the brain. Movement, exit rules and
 * startDelay come unchanged from AIBehaviour_Chase.
 */
using UnityEngine;

namespace AIBehaviours {
    public class AIBehaviour_Chase_AttackStates : AIBehaviour_Chase {
        public Bounds minRange;
        public CharacterState[] attackStates;
        public Timer cooldown;

        public override void OnUpdate() {
            if (exitConditions()) {
                return;
            }
            maxChaseDistance.center = (Vector3)AI.rigid_body.worldCenterOfMass + max_bounds_offset;
            threatInChaseRange = maxChaseDistance.Contains(threat);

            if (threatInChaseRange && !cooldown.isActive() && !startDelay.isActive()) {
                minRange.center = AI.rigid_body.worldCenterOfMass;
                if (minRange.Contains(threat) && AI.attackIfAble(threat)) {
                    cooldown.startTimer();
                } else if(randomAttackState() != -1) {
                    cooldown.startTimer();
                }
            }
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so indexes run from 0 to Length-1. An
        /// empty array returns -1, and the caller then skips the cooldown.
        /// </summary>
        protected int randomAttackState() {
            if (attackStates.Length < 1) {
                return -1;
            }

            int randIndex = Random.Range(0, attackStates.Length);

            attackStates[randIndex].sendInfo<Combatant>(threat);
            AI.Brain.addState(attackStates[randIndex]);

            return randIndex;
        }
    }
}

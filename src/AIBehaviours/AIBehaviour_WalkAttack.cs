/*
 * A state that walks the AI toward a target Combatant and swings one chosen attack once the target
 * is inside that attack's range and the attack is off cooldown. The target arrives through
 * sendInfo. The state pops itself when the target is gone or dead, or when the attack index is
 * invalid.
 */
using System;
using UnityEngine;

namespace AIBehaviours {
    public class AIBehaviour_WalkAttack : AIStateBehaviour<StateBasedAI>
    {
        public Combatant target;
        public int attack;

    	public AIBehaviour_WalkAttack() { }


        bool exitConditions() {

        	// A valid attack index lies from 0 to AI.attacks.Length - 1.
        	if (target == null || target.IsDead || attack < 0 || AI.attacks.Length <= attack) {
        		AI.Brain.removeState();
        		return true;
        	}

        	return false;
        }
        
        public override void sendInfo<T> (T info)
        {
        	Combatant c = info as Combatant;
            // Only Combatant info sets the target; anything else goes to the base handler.
            if (c != null) { target = c; }
        	else { base.sendInfo(info); }
        }

        public override void OnEnter() {

            AI.Speed = AI.WalkSpeed;
        }

        public override void OnUpdate(){

            if (exitConditions()) return;
        }

        public override void OnFixedUpdate() {

            if (exitConditions()) return;

            // The range is re-centred on the AI's centre of mass every physics step, so it moves
            // with the AI.
            AI.attacks[attack].maxRange.center = AI.rigid_body.worldCenterOfMass;

            // Out of range, the AI walks closer. In range and ready, it swings. In range on
            // cooldown, it stands still.
            if (!AI.attacks[attack].maxRange.Contains(target.transform.position)) {
                AI.moveTowards(target.transform.position);
            }
            else if (!AI.attacks[attack].cooldown.isActive()) {
                AI.attackSwing(attack, target.rigid_body);
            }
            else {
            	AI.standStill();
            }
        }
    }
}

/*
 * Base for a spell-casting AI state: entering turns on the spellAnimation bool and resets the
 * channel clock, and every physics step keeps the actor standing still. Subclasses supply OnCast.
 * castSpell, endSpell and onStun act only while this behaviour is the brain's active state, and
 * endSpell is the one that pops it off the brain.
 */
using UnityEngine;

namespace AIBehaviours {
    public abstract class AIBehaviour_CastSpell : AIStateBehaviour<StateBasedAI> {

        public string spellAnimation;
        public float channelTime;

        protected float channelTimeElapsed;

        protected abstract void OnCast();

        public override void OnEnter() {
            AI.actor.setAnimatorBool(spellAnimation, true);
            channelTimeElapsed = 0f;
        }

        public override void OnExit() {
            AI.actor.setAnimatorBool(spellAnimation, false);
        }

        /// <summary>
        /// The timer only clears the animation bool; this method never leaves the state itself.
        /// </summary>
        public override void OnUpdate() {
            channelTimeElapsed += Time.deltaTime;
            if (channelTimeElapsed >= channelTime) {
                AI.actor.setAnimatorBool(spellAnimation, false);
            }
        }

        public override void OnFixedUpdate() {
            AI.standStill();
        }

        void castSpell() {
            // ActiveState is an IState, so this is a plain reference comparison.
            if (AI.Brain.ActiveState == null || AI.Brain.ActiveState != this) {
                return;
            }

            OnCast();
        }

        void endSpell() {
            if (AI.Brain.ActiveState != this) {
                return;
            }

            AI.Brain.removeState();
        }

        void onStun() {
            if (AI.Brain.ActiveState != this) {
                return;
            }

            AI.actor.setAnimatorBool(spellAnimation, true);
            // With channelTime 2 and 1.9 s elapsed, the clock drops back to 1.75, so at least 0.25
            // s of channel remains before OnUpdate clears the bool again.
            channelTimeElapsed = Mathf.Min(channelTimeElapsed, channelTime - 0.25f); // buffer for backstabs
        }
    }
}

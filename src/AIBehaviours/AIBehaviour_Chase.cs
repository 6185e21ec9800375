/*
 * Chase state for a GuardAI. It runs toward a Combatant threat given through sendInfo, attacks and
 * jumps when able, and leaves when the threat is gone, dead or out of range. If the threat is lost
 * from sight, it hands the threat to threatLostState instead. Both Bounds are re-centred on the
 * rigidbody's centre of mass, using their inspector centres as offsets captured in Start.
 * startDelay holds the AI still and blocks attacks for a while after entry.
 */
using UnityEngine;

namespace AIBehaviours {
    public class AIBehaviour_Chase : AIStateBehaviour<GuardAI> {
        const float X_POS_JUMP_SLACK = .5f;
        
        [Tooltip("How close we need to be to our target to stop chasing.")]
        public Bounds minChaseDistance;
        [Tooltip("The maximum distance we are willing to chase the target.")]
        public Bounds maxChaseDistance;
        public Timer startDelay;

        protected bool threatInChaseRange;
        protected Combatant threat;
        protected Vector3 min_bounds_offset;
        protected Vector3 max_bounds_offset;

        /// <summary>
        /// The inspector centres are kept as offsets because OnEnter and the update methods
        /// overwrite center on every step.
        /// </summary>
        void Start() {
            min_bounds_offset = minChaseDistance.center;
            max_bounds_offset = maxChaseDistance.center;
        }

        protected bool exitConditions() {
            if (threat == null || threat.IsDead || !threatInChaseRange) {
                AI.Brain.removeState();
                return true;
            } else if (!AI.isVisible(threat)) {
                AI.threatLostState.sendInfo<Combatant>(threat);
                AI.Brain.transitionTo(AI.threatLostState);
                return true;
            }
            
            return false;
        }

        public override void sendInfo<T>(T info) {
            Combatant c = info as Combatant;
            if (c != null) {
                threat = c;
            } else {
                base.sendInfo<T>(info);
            }
        }

        public override void OnEnter() {
            AI.EnGarde = true;
            AI.CanDetectThreat = false;
            AI.CanBeAlerted = false;
            AI.CheckPathing = true;

            AI.Speed = AI.RunSpeed;
            setThreatDetectorColor(true);
            
            // Starts true so the first exitConditions call does not leave before OnUpdate has
            // measured the range.
            threatInChaseRange = true;

            maxChaseDistance.center = (Vector3)AI.rigid_body.worldCenterOfMass + max_bounds_offset;

            if (threat != null) {
                AI.lockFacingTo(threat.actor.Head);
            }

            startDelay.startTimer();
        }

        public override void OnExit() {
            setThreatDetectorColor(false);
            AI.CheckPathing = false;
            AI.EnGarde = false;
            startDelay.endTimer();
        }

        public override void OnUpdate() {
            if (exitConditions()) {
                return;
            }

            maxChaseDistance.center = (Vector3)AI.rigid_body.worldCenterOfMass + max_bounds_offset;
            threatInChaseRange = maxChaseDistance.Contains(threat);

            if (threatInChaseRange && !startDelay.isActive()) {
                AI.attackIfAble(threat);
                if (outOfReach(threat)) {
                    AI.jumpNextPhysics();
                }
            }
        }

        public override void OnFixedUpdate() {
            minChaseDistance.center = (Vector3)AI.rigid_body.worldCenterOfMass + min_bounds_offset;
            // Inside minChaseDistance the guard stands still instead of pushing into the threat.
            // Outside it, the guard moves only if the threat was in range at the last update.
            if (threat == null || minChaseDistance.Contains(threat) || startDelay.isActive()) {
                AI.standStill();
            } else if (threatInChaseRange) { 
                AI.moveTowards(threat.transform.position);
            }
        }

        /// <summary>
        /// True when locationReached puts the AI within 0.5 units of the threat and the threat is
        /// grounded, or is the main player hanging. OnUpdate then queues a jump.
        /// </summary>
        bool outOfReach(Combatant c) {
            return AI.locationReached(c.transform.position, X_POS_JUMP_SLACK) && (c.IsGrounded || (c == Player.main && Player.main.IsHanging));
        }

        void setThreatDetectorColor(bool ToF) {
            for (int i = 0; i < AI.threatDetectors.Length; i ++) {
                if (ToF) {
                    AI.threatDetectors[i].setGraphicColor();
                } else {
                    AI.threatDetectors[i].resetGraphicColor();
                }
            }
        }
    }
}

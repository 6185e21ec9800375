/*
 * Summons a prefab on the floor under a target, which defaults to the caster. On entering, it
 * finds that floor point, stores it and shows a precursor effect there. If no floor lies within
 * maxDist, it pops its own state instead. On cast, it swaps the precursor for the summon at the
 * stored point. The precursor is also removed when the state exits or the component is destroyed.
 */
using UnityEngine;

namespace AIBehaviours
{
    public class AIBehaviour_SummonSpell_Underneath : AIBehaviour_SummonSpell
    {
        /// <summary>
        /// This is the layer mask passed to Utils.getFloorUnder for the floor search.
        /// </summary>
        private const int layerMask = 10496;

        // Inspector
        public SpawnedPrefab precursorEffect;
        public float maxDist;

        // Members
        Vector2 location;
        GameObject precursor;



    	public AIBehaviour_SummonSpell_Underneath() { }


        public override void OnEnter() {

        	base.OnEnter();

        	if (target == null) target = AI.transform;

        	if (Utils.getFloorUnder(target, maxDist, out location, layerMask)) {
        		precursor = precursorEffect.spawn(location);
        	}
        	else {
        		// With no floor found, the state is removed rather than leaving location unset.
        		AI.Brain.removeState();
        	}
        }

        public override void OnExit() {

        	base.OnExit();

        	if (precursor != null) Destroy(precursor);
        }
        
        /// <summary>
        /// location is the floor point stored by OnEnter, so OnCast depends on OnEnter having found
        /// a floor.
        /// </summary>
        protected override void OnCast() {

            if (precursor != null) Destroy(precursor);
            
            // Create Summon
            GameObject newSummon = Instantiate(summoned, location, Quaternion.identity);
            
            // Parent
            if (attachToTarget) newSummon.transform.parent = target;
            
            // Lifespan
            if (lifespan > 0) Destroy(newSummon, lifespan);
        }

        void OnDestroy() {

            if (precursor != null) Destroy(precursor);
        }
    }
}

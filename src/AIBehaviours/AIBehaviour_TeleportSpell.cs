/*
 * Teleports the caster between teleportationPoints. On entry, a precursor effect marks the point
 * at nextIndex. On cast, the behaviour plays a sound and spawns an effect at the old position. It
 * then moves the AI, spawns an effect at the new point and draws a different random index for the
 * next teleport. nextIndex is public, so its inspector value picks the first destination.
 */
using System;
using UnityEngine;

namespace AIBehaviours
{
    public class AIBehaviour_TeleportSpell : AIBehaviour_CastSpell
    {
        // Inspector
        public Transform[] teleportationPoints;
        public int nextIndex;

        public SpawnedPrefab fromEffect;
        public SpawnedPrefab toEffect;
        public SpawnedPrefab precursorEffect;
        public SoundEffect soundEffect;

        // Memeber
        GameObject precursor;

        public AIBehaviour_TeleportSpell() { }

        public override void OnEnter() {

            base.OnEnter();

            precursor = precursorEffect.spawn(NextPoint);
        }

        public override void OnExit() {

        	base.OnExit();

        	if (precursor != null) Destroy(precursor);
        }


        protected override void OnCast() {

            if (precursor != null) Destroy(precursor);

            soundEffect.Play(AI.transform);

            // This is spawned before the move, so it marks the point being left.
            fromEffect.spawn(transform.position);

            AI.transform.position = NextPoint;
            
            // nextIndex still holds the old value here, so NextPoint is the point just arrived at.
            toEffect.spawn(NextPoint);

            nextIndex = getNextIndex();
        }

        int getNextIndex() {
	        
	        // With one point there is nothing else to pick, so the index stays 0.
	        if (teleportationPoints.Length == 1) return 0;

	        int next = UnityEngine.Random.Range(0, teleportationPoints.Length);

	        // The draw repeats until it differs from the current index. With 3 points and
	        // nextIndex 1, the result is 0 or 2.
	        if (next == nextIndex) return getNextIndex();
	        else return next;
        }

        void OnDestroy() {

            if (precursor != null) Destroy(precursor); 
        }


        public Vector3 NextPoint { get { return teleportationPoints[nextIndex].position; } }
    }
}

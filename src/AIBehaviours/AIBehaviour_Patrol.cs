/*
 * Walks the guard through a looping list of patrol points, pausing at each for that point's wait
 * time and optionally playing its look scan before moving on. OnUpdate decides whether to move and
 * sets the move flag, and OnFixedUpdate acts on that flag. With no points, the state removes
 * itself at once.
 */
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_Patrol : AIStateBehaviour<GuardAI> 
	{		
		private const float PATROL_POINT_SLACK = 0.25f;

		[SerializeField] private AIPatrolPoint[] patrolPoints;
		[SerializeField] private int targetIndex;
		[SerializeField] private bool flying;

		private bool move;
		private Timer wait;
		private Transform lookScanTarget;

		protected void Start()
		{
			initializeLookScan ();
		}

		public AIPatrolPoint Target
		{
            get { return patrolPoints[targetIndex]; }
		}

		public Vector3 TargetPoint
		{
			get { return patrolPoints[targetIndex].point.position; }
		}

		public float WaitTime
		{
            get { return patrolPoints[targetIndex].waitTime; }
		}

		private bool exitConditions()
		{
			if(patrolPoints == null || patrolPoints.Length < 1) {
				AI.Brain.removeState ();
				return true;
			}
			return false;
		}
			
		public override void OnEnter ()
		{
			AI.resetFacing ();
			AI.EnGarde = false;
			AI.CanDetectThreat = true;
			AI.CanBeAlerted = true;
			AI.CheckPathing = true;
			AI.Speed = AI.WalkSpeed;
			// Created before the early exit so that OnExit, which destroys it without a null
			// check, always has an object to destroy.
			lookScanTarget = Utils.newTransform (transform.position);
			if(exitConditions()) {
				return;
			}
			wait = new Timer (WaitTime);
		}

		public override void OnExit ()
		{
			AI.resetFacing ();
			Destroy (lookScanTarget.gameObject);
		}
			
		public override void OnUpdate ()
		{
			if(exitConditions()) {
				return;
			}
			// Walk speed is used on the ground or when flying; a non-flying guard in the air gets
			// run speed.
			AI.Speed = AI.IsGrounded || flying ? AI.WalkSpeed : AI.RunSpeed;
			if(!AI.locationReached (TargetPoint, PATROL_POINT_SLACK) && AI.HasSafePath) {
				move = true;
				// Restarting the wait on every moving frame makes the pause begin only after
				// arrival, or once no safe path remains.
				wait.startTimer (WaitTime);
			} else if (!wait.isActive ()) {
				// A point's look scan plays for one full cycle, then is reset so that it starts
				// fresh on the next visit.
				if (!Target.lookScan.isEmpty () && Target.lookScan.CycleCount < 1) {
					updateLookScan ();
				} else {
					if (!Target.lookScan.isEmpty ()) {
						Target.lookScan.initialize (0);
					}
					AI.resetFacing ();
					nextIndex ();
					AI.faceDirection ((TargetPoint - AI.transform.position).x);
				}
			} else {
				move = false;
			}
		}
		
		public override void OnFixedUpdate()
		{
			if(move) {
				AI.moveTowards(TargetPoint);
			} else {
				AI.standStill();
			}
		}

		private void updateLookScan() {
			move = false;
			lookScanTarget.position = Target.lookScan.UpdatePosition ();
			AI.lockFacingTo (lookScanTarget);
		}

		private void nextIndex()
		{
			// Pre-increment followed by modulo wraps the index; with 3 points it goes 0, 1, 2, 0.
			targetIndex = ++targetIndex % patrolPoints.Length;
		}

		private void initializeLookScan()
		{
			foreach (AIPatrolPoint p in patrolPoints) {
				if (!p.lookScan.isEmpty ()) {
					p.lookScan.initialize (0);
				}
			}
		}
	}
}

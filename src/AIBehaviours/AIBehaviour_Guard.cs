/*
 * Holds the guard at the position and facing it had at Start, walking back whenever it is outside
 * a quarter-unit slack of that spot. OnUpdate sets the arrival flag each frame, and OnFixedUpdate
 * reads that flag to decide whether to walk or stand; path checking is switched off while
 * standing. On arrival, the head follows the optional look scan through a temporary transform
 * created in OnEnter and destroyed in OnExit, or else faces the stored direction.
 */
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_Guard : AIStateBehaviour<GuardAI> 
	{
		private const float GUARD_POSITION_SLACK = 0.25f;

		[Tooltip("Optional settings to script the AI's head rotation.")]
		public AI_LookScan lookScan;
		protected Vector3 guardPosition;
		protected float guardFacing;

		private bool atGuardLocation;
		private Transform lookScanPoint;

		void Start()
		{
			guardPosition = AI.transform.position;
			guardFacing = AI.Facing;
		}
			
		public override void OnEnter()
		{
			AI.resetFacing ();
			AI.EnGarde = false;
			AI.CanDetectThreat = true;
			AI.CanBeAlerted = true;
			AI.CheckPathing = true;
			AI.CanBeAlerted = true;
			AI.Speed = AI.WalkSpeed;
			if (!lookScan.isEmpty ()) {
				lookScan.initialize (0);
				lookScanPoint = new GameObject ().transform;
			}
		}

		public override void OnExit()
		{
			AI.resetFacing ();
			if (lookScanPoint != null) {
				Destroy (lookScanPoint.gameObject);
			}
		}


		public override void OnUpdate()
		{
			atGuardLocation = AI.locationReached (guardPosition, GUARD_POSITION_SLACK);
			if (atGuardLocation) 
			{
				if (lookScanPoint != null) 
				{
					lookScanPoint.position = lookScan.UpdatePosition ();
					AI.lockFacingTo (lookScanPoint);
				} 
				else 
				{
					AI.faceDirection (guardFacing);
				}
			} 
			else if (AI.IsFacingLocked) 
			{
				AI.resetFacing ();
			}
		}

		public override void OnFixedUpdate()
		{
			if (!atGuardLocation) {
				AI.moveTowards (guardPosition);
				AI.CheckPathing = true;
			} else {
				AI.CheckPathing = false;
				AI.standStill ();
			}
		}
	} 
}

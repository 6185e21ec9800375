/*
 * Makes the guard stop, turn toward a reported sound and wait there, then removes the state when
 * the wait timer runs out. The sound position must arrive through sendInfo before OnEnter, because
 * OnEnter faces whatever point is stored at that moment.
 */
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_HeardSound : AIStateBehaviour<GuardAI> 
	{
		// How long the AI will stand around after hearing a sound
		public Timer waitTime;
		protected Vector3 soundLocation;

		private bool exitConditions()
		{
			if(!waitTime.isActive ()) {
				AI.Brain.removeState ();
				return true;
			}
			return false;
		}


		public override void sendInfo<T> (T info)
		{
			// A Transform, a GameObject or any other component is reduced to a world position;
			// anything else goes to the base handler, and soundLocation keeps its previous value.
			if (info is Transform) {
				Transform t = info as Transform;
				soundLocation = t.position;
			} else if (info is GameObject) {
				GameObject g = info as GameObject;
				soundLocation = g.transform.position;
			} else if (info is Component) {
				Component c = info as Component;
				soundLocation = c.transform.position;
			} else {
				base.sendInfo<T> (info);
			}
		}
			
		public override void OnEnter()
		{
			AI.CanDetectThreat = true;
			AI.CanBeAlerted = true;
			AI.EnGarde = false;
			AI.resetFacing ();
			AI.facePoint (soundLocation);
			waitTime.startTimer ();
		}
			
		public override void OnUpdate()
		{
			if (exitConditions ()) {
				return;
			}
		}
			
			
		public override void OnFixedUpdate()
		{
			AI.standStill ();
		}
			
		public override void OnExit()
		{
			AI.resetFacing ();
		}
	}
}

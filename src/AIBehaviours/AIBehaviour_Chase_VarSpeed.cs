using UnityEngine;

namespace AIBehaviours
{
	// Modified version of chase behaviour that runs at two speeds: slow, and fast.
	public class AIBehaviour_Chase_VarSpeed : AIBehaviour_Chase
	{
		// The slower speed the AI runs at during chase sessions
		public float downTimeSpeed;
		// How long the AI runs at normal speed
		public Timer upTime;
		// How long the AI runs at slow speed
		public Timer downTime;
		// Whether the AI is running at normal speed or not
		private bool running;

		public override void OnUpdate()
		{
			base.OnUpdate ();
			// The speed is picked from the timer state before the toggle below, so a phase switch
			// takes effect on the next update.
			AI.Speed = upTime.isActive () ? AI.RunSpeed : downTimeSpeed;
			// Alternates phases: when the run phase expires the slow phase starts, and when that
			// expires the run phase restarts.
			if (running && !upTime.isActive ()) {
				downTime.startTimer ();
				running = false;
			} else if (!running && !downTime.isActive ()) {
				upTime.startTimer ();
				running = true;
			}
		}
	}
}

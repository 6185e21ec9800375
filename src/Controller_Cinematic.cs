/*
 * Runs a list of camera steps: each step applies a camera and waits, turns a set of controlled
 * objects on or off, waits again, and then restores the current camera or follows the player. All
 * entities stay frozen while it runs. controlOn and controlOff stop any run in progress and start
 * a new one, so only one runs at a time.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Controller_Cinematic : MonoBehaviour, Controllable {

	[System.Serializable]
	public class CinematicControl {
		public SceneCamera camera;
		public float preWait;
		public ControlledObject[] controlledObjects;
		public float postWait;
	}

	public CinematicControl[] controls;
	public bool selfDestruct;
	private List<Entity> frozenEntities = new List<Entity>();
	public void controlOn()
	{
		StopAllCoroutines();
		StartCoroutine(control (true));
	}
	public void controlOff()
	{

		StopAllCoroutines();
		StartCoroutine(control (false));
	}
	IEnumerator control(bool c_on)
	{
		// The list is unfrozen at the end, so only entities frozen by this controller are released,
		// also those frozen by a run stopped midway.
		frozenEntities.AddRange(Entity.freezeAllEntities());

		for (int i = 0; i < controls.Length; i ++)
		{
			yield return controls[i].camera.apply();
			yield return new UnityEngine.WaitForSeconds(controls[i].preWait);

			foreach(ControlledObject co in controls[i].controlledObjects)
			{
				// Entries with no controlledObject are skipped in both directions.
				if (co.controlledObject != null && c_on)
				{
					co.controlOn();
				}
				else if (co.controlledObject != null)
				{
					co.controlOff();
				}
			}
			yield return new UnityEngine.WaitForSeconds(controls[i].postWait);

			// When no SceneCamera is current, the camera goes back to following the player.
			if (SceneCamera.current != null)
			{
				yield return SceneCamera.current.apply();
			}
			else
			{
				CameraController.main.LockTarget = Player._Transform;
			}
		}
		Entity.freezeAllEntities(frozenEntities, false);
		frozenEntities.Clear();
		if (selfDestruct)
		{
			// Removes only this component, not its GameObject, so the sequence plays once.
			Destroy(this);
		}

	}
}

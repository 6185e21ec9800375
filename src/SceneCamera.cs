/*
 * Holds camera settings for a region. Awake makes the attached Camera orthographic and disables
 * it. When the player's physics body enters this trigger, or at Start for the camera flagged as
 * starting, this object becomes SceneCamera.current and asks CameraController.main to transition
 * to it over transitionTime, using transitionCurve.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SceneCamera : MonoBehaviour {

	public static SceneCamera current = null;

	public Camera Camera {
		get { return cam; }
	}
	public float OrthographicSize {
		get { return Camera.orthographicSize; }
	}

//_________________________________________________ this boolean sets this as the current camera on startup.
	public bool starting = false;

	public bool freeCam = false;
	public float transitionTime;
	public AnimationCurve transitionCurve;
	private Camera cam;

	void Awake() {
		cam = GetComponent<Camera>();
		cam.orthographic = true;
		// Disabled, so this Camera does not render on its own.
		cam.enabled = false;
	}

	void Start () {
		//_________________________________________________ determine current camera
		if (starting) {
			current = this;
			// Zero time, so the starting view is applied without a timed transition.
			apply(0f);
		}
	}
	
	public Coroutine apply() {
		return apply( transitionTime );
	}
	public Coroutine apply(float time) {
		if (!freeCam) {
			return CameraController.main.transitionTo( this, time, transitionCurve, false );
		}
		else {
			// A free camera targets the player's transform instead, keeping this camera's
			// orthographic size.
			return CameraController.main.transitionTo( Player._Transform, cam.orthographicSize, time, transitionCurve, true );
		}
	}
	
	void OnTriggerEnter2D(Collider2D incoming) {
		// The check against current stops a re-entry into the same trigger from restarting the
		// transition.
		if (SceneCamera.current != this && Player._PhysicsBody.contains(incoming)) {
			SceneCamera.current = this;
			apply();
		}
	}
}

using UnityEngine;
using System.Collections;

// Class used to manage cameras.
public class CameraController : MonoBehaviour {
    // Constants.
    private const float minAspectRatio = 1.6f;

    // Singleton.
    public static CameraController main;

    // Serialized fields.
    [SerializeField]                private Vector3                 lockOffset = new Vector3(0, 2, -10);
    [SerializeField]                private LayerMask               stealthCulling;
    [SerializeField]                private AnimationCurve          screenShakeCurve;
    [SerializeField]                private Transform               lockTarget;
    [SerializeField]                private Camera                  blackBars;

    // Don't serialize.
    private Camera                  thisCamera;
    private LayerMask               normalCulling;
    private Coroutine               screenShakeCoroutine;
    private Transform               shakeParent;

	// Use this for initialization.
	void Awake () {
        // Initialize singleton.
        main = this;

        // Get camera component.
        thisCamera = gameObject.GetComponent<Camera>();

        // Save original camera settings.
        normalCulling = thisCamera.cullingMask;

        // Compute adjusted aspect ratio.
        float adjAspectRatio = minAspectRatio / thisCamera.aspect;
        // The camera is letterboxed only when its aspect is narrower than 1.6. For example, at 4:3
        // (1.333) the ratio is 1.2, the height becomes 0.833, and the view is centered with bars.
        if (adjAspectRatio > 1) {
            // Inverse it.
            adjAspectRatio = 1 / adjAspectRatio;

            // Update camera rect.
            thisCamera.rect = new Rect(0f, (1f - adjAspectRatio) / 2f, 1f, adjAspectRatio);
            blackBars.enabled = true;
        }
	}

    // Set camera's culling mask to stealth.
    public void setStealthCulling () {
        thisCamera.cullingMask = stealthCulling;
    }

    // Restore camera's culling mask to original value.
    public void restoreCulling () {
        thisCamera.cullingMask = normalCulling;
    }

    // Getter for camera's orthographic size.
    private float getOSize () {
        return thisCamera.orthographicSize;
    }
	
	// Update is called once per frame.
	void Update () {
        // Update to locked position if needed.
        if (lockTarget != null)
            transform.localPosition = lockTarget.position + lockOffset;
    }

    // Move the camera to a target and translate its orthographic size over a time period.
    public Coroutine transitionTo (Transform target, float zoom, float time, AnimationCurve curve, bool lockon = false) {
        // Stop previous transitions/shakes.
        StopAllCoroutines();
        stopScreenShake();

        // If transition is instant, move camera immediately.
        if (time <= 0) {
            // Move camera to target.
            transform.position = target.position;
            // An instant move copies the target's full position, including z, and not the lock
            // offset.
            thisCamera.orthographicSize = zoom;

            // Camera will be locked on.
            lockTarget = lockon ? target : null;
            
            return null;
        }

        // If transition works as normal, start it.
        return StartCoroutine(transition(target, zoom, time, curve, lockon));
    }

    // Move the camera to a target and translate its orthographic size over a time period.
    public Coroutine transitionTo (SceneCamera cam, float time, AnimationCurve curve, bool lockon = false) {
        // Stop previous transitions/shakes.
        StopAllCoroutines();
        return transitionTo(cam.transform, cam.OrthographicSize, time, curve, lockon);
    }

    // Shake the camera up and down.    
    public Coroutine screenShake (float intensity, float time) {
        // Stop previous shakes.
        if (screenShakeCoroutine != null)
            StopCoroutine(screenShakeCoroutine);
        stopScreenShake();

        // Begin new shake.
        screenShakeCoroutine = StartCoroutine(screenShake(intensity, time, screenShakeCurve));
        return screenShakeCoroutine;
    }

    // Public getters and setters.
    public Transform LockTarget {
        get {
            return lockTarget;
        }

        set {
            lockTarget = value;
        }
    }

    public Vector2 LockOffset {
        get {
            return lockOffset;
        }

        set {
            lockOffset = Extensions.withZ(value, lockOffset.z);
        }
    }

    // Move the camera to a target and translate its orthographic size over a time period.
    private IEnumerator transition (Transform end, float zoomSize, float time, AnimationCurve curve, bool lockon = false) {
        // Check for transitions.
        bool changePosition = end != lockTarget && end.position != transform.position;
        bool changeZoom = zoomSize != thisCamera.orthographicSize;
        
        // If nothing changed, exit coroutine.
        if (!changePosition && !changeZoom)
            yield break;

        // Store starting locations.
        Vector3 startLoc = transform.position;
        float startOSize = thisCamera.orthographicSize;

        // Create percentages.
        float rate = 1.0f / time;
        float t = 0.0f;

        // If we are changing position, disable lock on.
        if (changePosition)
            lockTarget = null;

        // Move camera.
        while (t <= 1.0f) {
            t += rate * Time.deltaTime;

            // Move camera position if needed.
            if (changePosition) {
                Vector3 endPoint = lockon ? (end.position + lockOffset) : Extensions.withZ(end.position, transform.position.z);
                transform.position = Vector3.Lerp(startLoc, endPoint, curve.Evaluate(t));
            }

            // Change orthographic size if needed.
            if (changeZoom)
                thisCamera.orthographicSize = Mathf.Lerp(startOSize, zoomSize, curve.Evaluate(t));

            // Wait until next frame.
            yield return null;
        }

        // Set lockon to either transform or null, depending on method preference.
        if (lockon)
            lockTarget = end;
    }

    // Shake the camera up and down.
    private IEnumerator screenShake (float intensity, float time, AnimationCurve curve) {
        // Create new GameObject to act as a camera parent, then parent the camera to it.
        Transform parent = shakeParent = new GameObject().transform;
        transform.parent = parent;

        // Set percentages.
        Vector3 start = parent.position;
        float rate = 1f / time;
        float i = 0.0f;

        // Move camera.
        while (i < 1.0f) {
            // Unscaled time keeps the shake running while the game is paused or slowed, and t is
            // clamped so the curve ends exactly at 1.
            i = Mathf.Min(1f, i + rate * Time.unscaledDeltaTime);

            // Set values.
            Vector3 newPos = start;
            newPos.y += intensity * curve.Evaluate(i);
            parent.position = newPos;

            // Wait until next frame.
            yield return null;
        }

        // Unparent the camera from the fake parent and destroy the parent.
        transform.parent = null;
        Destroy(parent.gameObject);
    }

    // A stopped shake leaves the camera under its fake parent: put the camera back where the shake
    // found it and destroy the parent.
    private void stopScreenShake () {
        if (shakeParent == null)
            return;
        transform.SetParent(null, false);
        Destroy(shakeParent.gameObject);
    }
}

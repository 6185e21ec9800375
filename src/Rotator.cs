using UnityEngine;

public class Rotator : MonoBehaviour {
    public float rotationSpeed;
	
	// Update is called once per frame
	void Update () {
        // Turns rotationSpeed degrees per second around z, using scaled time, so it stops while
        // paused.
        this.transform.Rotate(0, 0, (rotationSpeed) * Time.deltaTime);
	}
}

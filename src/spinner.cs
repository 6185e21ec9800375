using UnityEngine;
using UnityEngine.UI;

public class spinner : MonoBehaviour {
    public float speed;
    public Transform spin; 
    Vector3 trans;

    void Start() {

        if (spin == null)
            spin = GetComponent<Transform>();
        
    }

	void Update() {

        trans = new Vector3(spin.rotation.x, spin.rotation.y, spin.rotation.z);
        // Scaling by Time.deltaTime makes the z turn rate speed degrees per second of scaled time.
        spin.Rotate(0, 0, speed* Time.deltaTime);
	}
}

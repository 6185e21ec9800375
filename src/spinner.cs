/*
 * Rotates spin, or this object's own transform if none is set, about z by speed degrees per second
 * of scaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class spinner : MonoBehaviour {
    public float speed;
    public Transform spin; 

    void Start() {

        if (spin == null)
            spin = GetComponent<Transform>();
        
    }

	void Update() {

        spin.Rotate(0, 0, speed* Time.deltaTime);
	}
}

/*
 * Pauses while this component is enabled and unpauses when it is disabled; Unpause always sets the
 * scale to 1, replacing any other value.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour {
    void OnEnable() {
        Pause();
    }
    void OnDisable() {
        Unpause();
    }
    //Stops Time.
    public static void Pause() {
        Time.timeScale = 0;
    }
    //Returns Time to normal speed.
    public static void Unpause() {
        Time.timeScale = 1;
    }
    public static bool Paused {
        get { return Time.timeScale == 0; }
        set {
            if(value) { Pause(); }
            else { Unpause(); }
        }
    }
}

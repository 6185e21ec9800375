using UnityEngine;

public class ScreenFlashArea : MonoBehaviour {
	public Color flashColor;
	public float fadeTime;
//_________________________________________________ range is measured from the center of this trigger volume.
	public float range;
	
//_________________________________________________ allow a small gap between fire around a puzzle/combat/event and return to normal
	public Timer delay;
	
	void Awake() {
		delay.startTimer();
	}
	
	void Update() {
		if (delay.isActive() == false) {
			Color fc = flashColor;
			// Alpha falls linearly with distance: with range 10, distance 4 keeps 60 percent, and
			// at or beyond range it is 0.
			fc.a *= Mathf.Max(1f - (Vector2.Distance(Player._Position, transform.position) / range), 0f);
			UIColorOverlay.flashColor(fc, fadeTime);
			// Removes only this component, so the flash fires once.
			Destroy(this);
		}
	}
}

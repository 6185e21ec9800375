/*
 * Moves sprite colors along a Gradient from 0 to 1 per cycle, with each cycle's duration drawn
 * anew from cycleTime. Update advances the position and counts cycles down, and the Controllable
 * calls enable or disable it.
 */
using UnityEngine;

public class GradientColor : MonoBehaviour, Controllable {

	[Tooltip("The number of times the color change cycle takes effect. Set to -1 for infinite.")]
	public float numberOfCycles;
	private float currentCyclePosition;
	public Limits cycleTime;
	private float currentCycleTime;
	private float rateOfChange; // Change in color gradient per second
	public Gradient colorOverCycle;
	SpriteRenderer[] affectedSprites;
	public bool alphaOnly;
	public bool applyToChildren;

	public bool playOnAwake = true;

	void Start() {
		if (applyToChildren) {
			affectedSprites = GetComponentsInChildren<SpriteRenderer>(true);
		} else {
			affectedSprites = new SpriteRenderer[1];
			affectedSprites[0] = GetComponent<SpriteRenderer>();
		}

		beginNewCycle();
		enabled = playOnAwake;
	}

	void setColors(float t) {
		foreach (SpriteRenderer s in affectedSprites) {
			if (alphaOnly) {
				s.color = s.color.getNewAlpha(colorOverCycle.Evaluate(t).a);
			} else {
				s.color = colorOverCycle.Evaluate(t);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (numberOfCycles == 0) {
			enabled = false;
			return;
		}
		// Clamped at 1 so the last frame of a cycle shows the gradient's end color; for example, a
		// 2 second cycle advances 0.5 per second.
		currentCyclePosition = Mathf.Min(currentCyclePosition + rateOfChange * Time.deltaTime, 1);
		setColors(currentCyclePosition);
		if (currentCyclePosition >= 1) {
			// Negative counts stay at -1 and repeat forever, while a positive count that reaches 0
			// stops the component on the next Update.
			numberOfCycles = Mathf.Max(numberOfCycles - 1, -1);
			beginNewCycle();
		}
	}

	void beginNewCycle() {
		currentCycleTime = cycleTime.getRandom();
		currentCyclePosition = 0;
		rateOfChange = 1f / currentCycleTime;
	}

	public void controlOn() {
		enabled = true;
	}

	public void controlOff() {
		enabled = false;
	}
}

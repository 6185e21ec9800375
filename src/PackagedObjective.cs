
/*
 * Serializable snapshot of an Objective for saving: its key, the description text's current
 * string, and its maximum and current progress.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PackagedObjective : PackagedComponent {
	public string key, description;
	public int maxProgress, currentProgress;

	public PackagedObjective(SaveableComponent c, Objective objective) : base (c) {
		this.key = objective.key;
		this.description = objective.descriptionText.text;
		this.maxProgress = objective.maxProgress;
		this.currentProgress = objective.currentProgress;
	}
}

/*
 * Plays animator triggers and audio while an interaction is held over time, and on completion
 * plays the completed trigger, disables the component and has every child SpawnItems spawn. Saving
 * packs the enabled flag with a count from countSpawnedItems. Loading re-enables the component,
 * and when the stored state is zero or below it replays the completed animation and restores the
 * saved enabled flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractableObject_InteractTime_SingleState : InteractableObject_InteractTime,SaveableComponent {

	public string progressAnimationTrigger;
	public AudioSource progressAudio;
	public string cancelAnimationTrigger;

	public string completedAnimationTrigger;
	protected Animator anim;

	protected virtual void Awake() {
		// The Animator comes from the same object; overrideAnimator can replace it later.
		anim = GetComponent<Animator>();
	}
	public override void OnInteract() {
		playAnimation();
		// This disabled flag is what save records.
		enabled = false;
		spawnItems();
		base.OnInteract();
	}

	public override void OnProgressStart ()
	{
		base.OnProgressStart ();
		if (anim != null && !string.IsNullOrEmpty (progressAnimationTrigger)) {
			// Scaling by 1/timeToActivate stretches the clip to the hold time: with timeToActivate
			// 2, speed is 0.5, so a one-second clip runs two seconds.
			anim.speed = 1 / timeToActivate;
			anim.SetTrigger (progressAnimationTrigger);
		}
		if (progressAudio != null) {
			progressAudio.pitch = 1 / timeToActivate;
			progressAudio.Play ();
		}
	}

	public override void OnProgressCancel ()
	{
		base.OnProgressCancel ();
		if (anim != null && !string.IsNullOrEmpty (cancelAnimationTrigger)) {
			// Speed goes back to 1 because the progress step may have scaled it.
			anim.speed = 1;
			anim.SetTrigger (cancelAnimationTrigger);
		}
		if (progressAudio != null) {
			progressAudio.Stop ();
		}
	}

	void playAnimation() {
		if (anim != null) {
			anim.speed = 1;
			if (!string.IsNullOrEmpty (completedAnimationTrigger)) {
				anim.SetTrigger (completedAnimationTrigger);
			}
		}
	}

	void spawnItems() {
		SpawnItems[] spawnItems = GetComponentsInChildren<SpawnItems>();
		foreach (SpawnItems item in spawnItems)
		{
			item.spawnAll();
		}
	}

	public void overrideAnimator(Animator newAnimator) {
		anim = newAnimator;
	}


	public virtual PackagedComponent save() {
		return new PackagedInteractableObject (this,enabled,countSpawnedItems());
	}

	public virtual bool load(PackagedComponent p) {
		if (!(p is PackagedInteractableObject)) return false;
		PackagedInteractableObject pio = (PackagedInteractableObject)p;
		// Enabled is set first, so a package whose state is above zero leaves the component
		// enabled.
		enabled = true;
		if (pio.state <= 0) {
			playAnimation ();
			enabled = pio.isEnabled;

		}
		return true;
	}

}

/*
 * An interactable that stays locked until the player holds requiredCount of requiredItem; the
 * first successful use pays those items, clears requiredItem so later uses need nothing, and
 * enables every other InteractableObject on the same object. While the player is short, refused
 * attempts show warningText at most once per 1.5 s.
 */
using UnityEngine;

public class IntObj_ItemRequirement : InteractableObject_SingleState {
	public string requiredItem;
	public int requiredCount;
	public FloatingTextSettings warningText;

	Timer floatingTextInterval = new Timer (1.5f);

	public override bool interactionConditions() {
		if(HasRequirement && PlayerInventory.master.countItem(requiredItem) < requiredCount) {
			if(!floatingTextInterval.isActive()) {
				FloatingText.createAt (transform.position, warningText);
                floatingTextInterval.startTimer();
			}
			return false;
		}
		return base.interactionConditions();
	}

	public override void OnInteract() {
		base.OnInteract();
		if(HasRequirement) {
			PlayerInventory.master.payItems(requiredItem, requiredCount);
			requiredItem = string.Empty;
		}
        foreach(InteractableObject i in GetComponents<InteractableObject>()) {
            if(i != this) { i.enabled = true; }
        }
    }
   
    public bool HasRequirement {
        get { return !string.IsNullOrEmpty(requiredItem); }
    }
}

/*
 * Saved state of an interactable component: an enabled flag and an integer state, built on the
 * PackagedComponent base.
 */
using System;

[Serializable]
public class PackagedInteractableObject : PackagedComponent {
	public bool isEnabled;
	public int state;
	
	public PackagedInteractableObject(SaveableComponent c, bool e, int s) : base(c) {
		isEnabled = e;
		state = s;
	}
}

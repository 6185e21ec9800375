/*
 * Usable only while this component is enabled and the main player lives.
 */
using UnityEngine;

public class PlayerAbility : MonoBehaviour {
	public string abilityName;
    public Sprite icon;

    public virtual bool canUse() {
		return enabled && !Player.main.IsDead;
	}
}

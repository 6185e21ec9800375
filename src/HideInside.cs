/*
 * Trigger zone that hides Combatants inside it: on entry it fades them to transparent black, moves
 * them to the Invisible layer and locks stealth, interaction and attacking, and on exit it
 * reverses each step. The residents list keeps a combatant from being handled twice on entry and
 * limits exit handling to those that entered through this zone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HideInside : MonoBehaviour {

    private const string LAYER = "Invisible";


    public float colorFadeTime;
    public ParticleSystem effect;
    public AudioSource soundEffect;

	List<Combatant> residents = new List<Combatant>(1);

    private void OnTriggerEnter2D(Collider2D incoming) {
        Combatant comp = incoming.GetComponent<Combatant>();
        if(comp != null && !residents.Contains(comp)) {
            setFlags(comp, true);
            comp.actor.setColor(Extensions.transparent(Color.black), colorFadeTime);
            comp.gameObject.layer = LayerMask.NameToLayer(LAYER);
            residents.Add(comp);
            if(effect != null) {
                effect.Play();
            }
            if(soundEffect != null) {
                soundEffect.Play();
            }
        }
    }
	void OnTriggerExit2D(Collider2D outgoing) {
		Combatant comp = outgoing.GetComponent<Combatant>();
		if(comp != null && residents.Contains(comp)) {
            residents.Remove(comp);
			// The layer goes back to physics_body.DefaultLayer, not to whatever layer the
			// combatant had before entering.
			comp.gameObject.layer = comp.physics_body.DefaultLayer;
			comp.actor.restoreColors(colorFadeTime);
			setFlags(comp, false);
		}
	}
    void setFlags(Combatant character, bool entering) {
        Player player = character as Player;
        if(player != null) {
            // A player entering also has PlayerAbility_DaggerThrow.main.endUse called and
            // abilities blocked until exit.
            if(entering) { PlayerAbility_DaggerThrow.main.endUse(); }
            player.CanUseAbilities = !entering;
        }
        character.StealthLocked = entering;
        character.CanInteract = !entering;
        StartCoroutine(enableAttacking(character, !entering));
    }
    IEnumerator enableAttacking(Combatant character, bool enable) {
        // CanAttack changes only at the end of the frame, after the other flags, which change at
        // once.
        yield return new WaitForEndOfFrame();
        character.CanAttack = enable;
    }
}

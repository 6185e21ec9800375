/*
 * Counts colliders on the named layers that are inside its trigger, and keeps the Animator's
 * "active" bool true while the count is above zero. An empty layer list means nothing is counted.
 * playAudio plays an attached AudioSource when one is present.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trap_Proximity : MonoBehaviour
{
    public List<string> collisionLayers;
    /// <summary>
    /// The number of matching colliders currently inside; the bool clears only when this number
    /// returns to zero.
    /// </summary>
    private int numVictims = 0;
    private Animator anim;

    void Awake()
    {
        anim = this.gameObject.GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        //Combatant entering the proximity
        if ((collisionLayers.Count > 0) && (collisionLayers.Contains(LayerMask.LayerToName(col.gameObject.layer))))
        {
            numVictims++;
            if (anim != null) anim.SetBool("active", true);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if ((collisionLayers.Count > 0) && (collisionLayers.Contains(LayerMask.LayerToName(col.gameObject.layer))))
        {
            // Clamped so an exit with no matching enter cannot push the count below zero.
            numVictims = Mathf.Max(numVictims - 1, 0);
            if (anim != null && numVictims <= 0)
                anim.SetBool("active", false);
        }
    }

    void playAudio()
    {
        AudioSource audio = this.gameObject.GetComponent<AudioSource>();
        if (audio != null) audio.Play();
    }
}

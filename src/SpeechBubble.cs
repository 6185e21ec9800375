/*
 * Follows its attached character's overhead point. When its lifeTime timer runs out, it fires the
 * Death animation trigger and is destroyed 0.2 seconds later.
 */
using UnityEngine;

public class SpeechBubble : MonoBehaviour {
    private bool isDead = false;
    private Timer lifeSpan;
    public float lifeTime = 1;
    public Vector2 offset = new Vector2(0, 1.5f);
    private Character parentCharacter;
    private float deathAnimTime = 0.2f;
	
    void Start()
    {
        lifeSpan = new Timer(lifeTime);
        lifeSpan.startTimer();
    }

    public void attachTo(Character c)
    {
        parentCharacter = c;
    }

    public void Death()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("Death");
        }
        Destroy(this.gameObject, deathAnimTime);
        isDead = true;
    }

    void Update()
    {
        if (parentCharacter != null)
        {
            transform.position = parentCharacter.actor.Overhead.position;
        }
        // isDead stops Death from running again on the frames before the delayed destroy takes
        // effect.
        if (!lifeSpan.isActive() && !isDead)
        {
            Death();
        }
    }
}

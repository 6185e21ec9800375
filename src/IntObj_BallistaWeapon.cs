/*
 * Hands the parent animator to the base at start. After each use it waits resetDelay seconds,
 * fires the parent's "unuse" trigger, waits resetTime more and sets enabled back to true.
 */
using System.Collections;
using UnityEngine;

public class IntObj_BallistaWeapon : InteractableObject_SingleState
{
    public Animator parentAnimator;
    public float resetTime;
    public float resetDelay;

    Coroutine reset;

    protected override void Start()
    {
        base.Start();
        overrideAnimator(parentAnimator);
    }

    public override void OnInteract()
    {
        base.OnInteract();
        // A repeated use restarts the countdown instead of running two at once.
        if (reset != null) StopCoroutine(reset);
        reset = StartCoroutine(resetCountdown());
    }

    private IEnumerator resetCountdown()
    {
        yield return new WaitForSeconds(resetDelay);
        parentAnimator.SetTrigger("unuse");
        yield return new WaitForSeconds(resetTime);
        enabled = true;
    }
}

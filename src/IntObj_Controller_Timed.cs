/*
 * A controller whose states can each have a timer. When an interaction leaves it in state n and
 * timer n has a time above zero, that timer starts and, once it runs out, interacts again so the
 * state moves on by itself. Timers are initialized in Awake, every running timer is stopped before
 * a new one starts, and manual interaction is refused while any timer is active.
 */
using UnityEngine;
using System.Collections;

public class IntObj_Controller_Timed : IntObj_Controller
{
    public Timer[] stateChangeTimer;

    public bool showUITimer = true;
    
    protected virtual void Awake()
    {
        foreach (Timer t in stateChangeTimer)
        {
            t.initialize();
        }
    }

    public override bool interactionConditions()
    {
        for (int i = 0; i < stateChangeTimer.Length; i++)
        {
            if (stateChangeTimer[i].isActive())
            {
                return false;
            }
        }
        return base.interactionConditions();
    }

    public override void OnInteract()
    {
        base.OnInteract();
        resetTimers();
        // The bounds check lets states with no matching timer wait for a normal interaction.
        if (getState() < stateChangeTimer.Length && stateChangeTimer[getState()].time > 0)
        {
            startTimer(stateChangeTimer[getState()]);
        }
    }

    public override void OnInteract(int stateNum)
    {
        base.OnInteract(stateNum);
        resetTimers();
        if (getState() < stateChangeTimer.Length && stateChangeTimer[getState()].time > 0)
        {
            startTimer(stateChangeTimer[getState()]);
        }
    }

    private void resetTimers()
    {
        // Stops every coroutine on this component, not just the timer ones.
        StopAllCoroutines();
        foreach (Timer t in stateChangeTimer)
        {
            t.endTimer();
        }
    }

    private Coroutine startTimer(Timer timer)
    {
        return StartCoroutine(nextStateTimer(timer));
    }

    private IEnumerator nextStateTimer(Timer timer)
    {
        if (showUITimer)
        {
            UI_Timer.Instance.show(timer);
        }
        yield return StartCoroutine(timer.startTimerAsCoroutine());
        OnInteract();
    }
}

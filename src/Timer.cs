/*
 * A countdown based on Time.time: it counts as active while fewer than time seconds have passed
 * since timeStarted. The constructor and initialize both set the start to -time so that a new
 * timer reads as inactive. endTimer sets the start to negative infinity, which makes the timer
 * inactive whatever its length.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class Timer
{
	public float time;
    private float timeStarted;
	
	public Timer(float t)
	{
        this.time = t;
        // Example: with time 2 the start is -2, so at Time.time 0 the elapsed time is 2, which is
        // not less than 2, and the timer reads inactive.
        this.timeStarted = -time;
	}

    public void initialize()
    {
        timeStarted = -time;
    }

    public void initialize(float t)
    {
        this.time = t;
        timeStarted = -t;
    }

    public void startTimer()
    {
        this.timeStarted = Time.time;
    }

    public void startTimer(float t)
    {
        this.time = t;
        this.timeStarted = Time.time;
    }

    /// <summary>
    /// Must be run with StartCoroutine; it starts the timer and then forces it to end once
    /// WaitForSeconds finishes.
    /// </summary>
    public IEnumerator startTimerAsCoroutine()
    {
        startTimer();
        yield return new WaitForSeconds(time);
        endTimer();
        yield return null;
    }

    public IEnumerator startTimerAsCoroutine(float t)
    {
        startTimer(t);
        yield return new WaitForSeconds(t);
        endTimer();
        yield return null;
    }

    public void endTimer()
    {
        timeStarted = Single.NegativeInfinity;
    }

    public bool isActive()
    {
        return (Time.time - timeStarted) < time;
    }

    public float getTimeLeft()
    {
        return Mathf.Max(timeStarted + time - Time.time, 0);
    }

    public float getRelativeTime()
    {
        // A zero-length timer reads as complete. Otherwise this returns the elapsed fraction,
        // which goes past 1 after expiry.
        if (time == 0)
        {
            return 1;
        }
        return (Time.time - timeStarted) / time;
    }
}

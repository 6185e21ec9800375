/*
 * Flips an Animator between on and off triggers on a schedule. After offset runs out, each time
 * the current entry in timers ends, it toggles state and starts the next timer, wrapping back to
 * the first. Awake initializes the timers so they read as inactive, which makes the first flip
 * happen as soon as offset expires. The flips happen only while isEnabled is set, and control
 * calls can also set the state directly.
 */
using UnityEngine;

public class Trap_DangerousForcefield : MonoBehaviour, Controllable
{
    public bool isEnabled;
    public Timer[] timers;
    public Timer offset;
    public string onStateAnimation;
    public string offStateAnimation;

    private Animator animator;
    private int currentTimer;
    /// <summary>
    /// A true state means the next scheduled flip turns the field off.
    /// </summary>
    private bool state = true;

    public void Awake()
    {
        animator = GetComponent<Animator>();
        animator.SetBool("isRed", true);
        foreach (Timer timer in timers)
        {
            // Initialized timers read as inactive, so the first flip doesn't wait for a timer.
            timer.initialize();
        }

        offset.startTimer();

        if (!isEnabled)
        {
            controlOff();
        }
    }

    public bool timerIsActive()
    {
        foreach (Timer timer in timers)
        {
            if (timer.isActive())
            {
                return true;
            }
        }
        return false;
    }

    void Update()
    {
        if (timers.Length < 1 || offset.isActive())
        {
            return;
        }

        if (isEnabled && !timers[currentTimer].isActive())
        {
            if (!state)
            {
                controlOn();
            }
            else
            {
                controlOff();
            }

            // Example: with three timers the index goes 0, 1, 2, 0.
            currentTimer = (currentTimer + 1) % timers.Length;
            timers[currentTimer].startTimer();
        }
    }

    public void controlOn()
    {
        animator.SetTrigger(onStateAnimation);
        state = true;
    }

    public void controlOff()
    {
        animator.SetTrigger(offStateAnimation);
        state = false;
    }
}

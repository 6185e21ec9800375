/*
 * A Spawner that, while isEnabled, spawns whenever interval isn't running and then restarts it,
 * giving one spawn per interval; control calls set isEnabled.
 */
using UnityEngine;

public class TimedSpawner : Spawner, Controllable
{
    public Timer interval;

    void Update()
    {
        if (!isEnabled || interval.isActive())
        {
            return;
        }

        spawn();
        interval.startTimer();
    }

    public override void controlOn()
    {
        isEnabled = true;
    }

    public override void controlOff()
    {
        isEnabled = false;
    }
}

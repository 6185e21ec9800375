/*
 * Reads gamepad triggers, the right stick and a few buttons through per-platform axis names, and
 * turns each held state into one-frame press and release edges. Update must run once per frame:
 * each counter is 0 while its condition is false, 1 on the first Update it is true, then stays at
 * 2, so the ==1 getters report an edge only until the next Update. Only macOS and Windows editor
 * or player builds map any input; elsewhere the triggers read false and the stick reads zero.
 */
using UnityEngine;

public static class ControllerInput
{
    /// <summary>
    /// The stick and trigger counters share the 0/1/2 scheme, and capping at 2 keeps them from
    /// growing while an input is held for a long time.
    /// </summary>
    private static int rightStickNeutral = 0;
    private static int rightStickActive = 0;
    private static int leftTriggerDown;
    private static int leftTriggerUp;
    private static int rightTriggerDown;
    private static int rightTriggerUp;

    public static void Update()
    {
        // Example: a trigger held for three frames gives leftTriggerDown 1, 2, 2 and leftTriggerUp
        // 0, 0, 0, and releasing it gives leftTriggerUp 1 then 2. Because the counters start at 0,
        // the first Update with the trigger released also reports an Up edge.
        if (getLeftTrigger())
        {
            leftTriggerDown = Mathf.Min(leftTriggerDown + 1, 2);
        }
        else
            leftTriggerDown = 0;
        if (!getLeftTrigger())
        {
            leftTriggerUp = Mathf.Min(leftTriggerUp + 1, 2);
        }
        else
            leftTriggerUp = 0;
        if (getRightTrigger())
        {
            rightTriggerDown = Mathf.Min(rightTriggerDown + 1, 2);
        }
        else
            rightTriggerDown = 0;
        if (!getRightTrigger())
        {
            rightTriggerUp = Mathf.Min(rightTriggerUp + 1, 2);
        }
        else
            rightTriggerUp = 0;

        // Any nonzero reading counts as active, so only the dead zone set for these input axes
        // filters small drift.
        if (getRightStick() != Vector2.zero)
        {
            rightStickActive = Mathf.Min(rightStickActive + 1, 2);
        }
        else
            rightStickActive = 0;

        if (getRightStick() == Vector2.zero)
        {
            rightStickNeutral = Mathf.Min(rightStickNeutral + 1, 2);
        }
        else
            rightStickNeutral = 0;
    }
    public static bool getLeftTrigger()
    {
        // Each platform reads its own named axis, and any value above 0 counts as held, so a
        // partial pull is enough.
        return (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) && (Input.GetAxis("Left Trigger Mac") > 0)
            || (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) && (Input.GetAxis("Left Trigger Win") > 0);
    }

    public static bool getLeftTriggerDown()
    {
        return leftTriggerDown == 1;
    }

    public static bool getLeftTriggerUp()
    {
        return leftTriggerUp == 1;
    }

    public static bool getRightTrigger()
    {
        return (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) && (Input.GetAxis("Right Trigger Mac") > 0)
            || (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) && (Input.GetAxis("Right Trigger Win") > 0);
    }

    public static bool getRightTriggerDown()
    {
        return rightTriggerDown == 1;
    }

    public static bool getRightTriggerUp()
    {
        return rightTriggerUp == 1;
    }

    public static Vector2 getRightStick()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            return new Vector2(Input.GetAxis("Right Stick X Mac"), Input.GetAxis("Right Stick Y Mac"));
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            return new Vector2(Input.GetAxis("Right Stick X Win"), Input.GetAxis("Right Stick Y Win"));
        // Other platforms get a zero stick, which reads as neutral.
        return Vector2.zero;
    }

    public static bool getRightStickActivate()
    {
        return rightStickActive == 1;
    }

    public static bool getRightStickNeutral()
    {
        return rightStickNeutral == 1;
    }

    public static bool getStartDown()
    {
        // Start sits on a different joystick button on macOS and on Windows, so each button number
        // is checked only on its own platform.
        return (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) && Input.GetKeyDown(KeyCode.Joystick1Button9)
            || (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) && Input.GetKeyDown(KeyCode.Joystick1Button7);
    }

    public static bool getYDown()
    {
        // Unlike Start and Select, Y checks both button numbers on every platform.
        return Input.GetKeyDown(KeyCode.Joystick1Button3) || Input.GetKeyDown(KeyCode.Joystick1Button19);
    }

    public static bool getSelectDown()
    {
        return (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) && Input.GetKeyDown(KeyCode.Joystick1Button10)
            || (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) && Input.GetKeyDown(KeyCode.Joystick1Button6);
    }
}

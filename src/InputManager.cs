/*
 * Exposes game actions as static queries that merge named input-manager buttons and axes with the
 * gamepad edges from ControllerInput. Its Update drives ControllerInput.Update once per frame and
 * tracks first-frame horizontal taps, so a scene needs an active InputManager for the gamepad Down
 * and Up queries and the tap queries to change. The first instance to wake is kept in main.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private const string horizontal = "Horizontal";
    private const string vertical = "Vertical";
    private const string jump = "Jump";
    private const string dash = "Shadowstep";     
    private const string attack = "Attack"; 
    private const string stealth = "Shadow Walk";        
    private const string ability = "Use Ability";
    private const string interact = "Interact";

    public static InputManager main;
    /// <summary>
    /// The tap counters use the same 0/1/2 scheme, where 1 means the first frame the raw axis
    /// reached its end.
    /// </summary>
    private static int directionalTapLeft;
    private static int directionalTapRight;

    private void Awake()
    {
        if (main == null)
            main = this;
    }

    private void Update()
    {
        ControllerInput.Update();
        // GetAxisRaw must equal exactly -1 or 1, so a partial tilt resets both counters. Example:
        // left held for three frames gives 1, 2, 2, so DirectionalTapLeft is true only on the
        // first frame; going straight from left to right zeroes the left counter and starts the
        // right one at 1.
        if (Input.GetAxisRaw(horizontal) == -1)
        {
            directionalTapLeft = Mathf.Min(directionalTapLeft + 1, 2);
            directionalTapRight = 0;
        }
        else if (Input.GetAxisRaw(horizontal) == 1)
        {
            directionalTapRight = Mathf.Min(directionalTapRight + 1, 2);
            directionalTapLeft = 0;
        }
        else
        {
            directionalTapLeft = 0;
            directionalTapRight = 0;
        }
    }

    public static bool DirectionalTapLeft()
    {
        return directionalTapLeft == 1;
    }

    public static bool DirectionalTapRight()
    {
        return directionalTapRight == 1;
    }

    public static Vector2 GetDirectional()
    {
        // Uses the smoothed GetAxis, unlike the raw values the tap check reads.
        return new Vector2(Input.GetAxis(horizontal), Input.GetAxis(vertical));
    }

    public static Vector2 GetAiming()
    {
        // While any joystick name is reported, aiming comes only from the right stick. An unplugged
        // pad leaves an empty name in the list.
        if (System.Array.Exists(Input.GetJoystickNames(), joystick => joystick != ""))
        {
            return ControllerInput.getRightStick();
        }
        return new Vector2(Input.GetAxis("Aim Horizontal"), Input.GetAxis("Aim Vertical"));
    }

    public static bool JumpDown()
    {
        return Input.GetButtonDown(jump);
    }

    public static bool AttackDown()
    {
        return Input.GetButtonDown(attack);
    }

    public static bool DashDown()
    {
        return Input.GetButtonDown(dash) || ControllerInput.getYDown();
    }

    public static bool Ability()
    {
        // The stick held away from centre counts as holding the ability button, and its active and
        // neutral edges stand in for Down and Up below.
        return Input.GetButton(ability) || ControllerInput.getRightStick() != Vector2.zero;
    }

    public static bool AbilityDown()
    {
        return Input.GetButtonDown(ability) || ControllerInput.getRightStickActivate();
    }

    public static bool AbilityUp()
    {
        return Input.GetButtonUp(ability) || ControllerInput.getRightStickNeutral();
    }

    public static bool Interact()
    {
        return Input.GetButton(interact);
    }

    public static bool InteractDown()
    {
        return Input.GetButtonDown(interact);
    }

    public static bool InteractUp()
    {
        return Input.GetButtonUp(interact);
    }

    public static bool StealthDown()
    {
        return Input.GetButtonDown(stealth) || ControllerInput.getLeftTriggerDown() || ControllerInput.getRightTriggerDown();
    }

    public static bool Stealth()
    {
        return Input.GetButton(stealth) || ControllerInput.getLeftTrigger() || ControllerInput.getRightTrigger();
    }

    public static bool StealthUp()
    {
        // True only when some source was released this frame and none is still held, so letting go
        // of one trigger while the other stays pulled does not end stealth.
        return (Input.GetButtonUp(stealth) || ControllerInput.getLeftTriggerUp() || ControllerInput.getRightTriggerUp()) && 
            !(Input.GetButton(stealth) || ControllerInput.getLeftTrigger() || ControllerInput.getRightTrigger());
    }

    public static bool EscapeDown()
    {
        return Input.GetKeyDown(KeyCode.Escape) || ControllerInput.getStartDown();
    }

    public static bool UIToggleDown()
    {
        return Input.GetKeyDown(KeyCode.Tab) || ControllerInput.getSelectDown();
    }
}

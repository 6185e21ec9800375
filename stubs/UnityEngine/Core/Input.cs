// Stand-in for the Unity engine (UnityEngine.Input): an input device that the host drives. The host
// sets axes, buttons, keys and the mouse before a frame; Down and Up are true for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), heldLastFrame = new HashSet<string>();

        // Host side.
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
        public static void SetKey(KeyCode key, bool down) { SetButton("key:" + key, down); }
        public static void SetMouseButton(int button, bool down) { SetButton("mouse:" + button, down); }
        public static string[] JoystickNames = new string[0];
        public static Vector3 mousePosition { get; set; }

        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }
        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            heldLastFrame.Clear();
            JoystickNames = new string[0];
            mousePosition = Vector3.zero;
        }

        // Game side.
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        /// <summary>
        /// An unset axis reads 0 here, where Unity throws. GetAxisRaw equals GetAxis because
        /// nothing is smoothed, unlike Unity's GetAxis.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        /// <summary>
        /// An unknown button name gives false here, while Unity throws when the button is not set
        /// up in the input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return held.Contains(buttonName) && !heldLastFrame.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !held.Contains(buttonName) && heldLastFrame.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return GetButton("key:" + key); }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown("key:" + key); }
        public static bool GetMouseButton(int button) { return GetButton("mouse:" + button); }
        public static bool anyKeyDown { get { return held.Any(b => !heldLastFrame.Contains(b)); } }
        public static string[] GetJoystickNames() { return JoystickNames; }
    }

    public enum KeyCode
    {
        None = 0, Tab = 9, Escape = 27, Space = 32,
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285,
        Joystick1Button3 = 353, Joystick1Button6 = 356, Joystick1Button7 = 357, Joystick1Button9 = 359,
        Joystick1Button10 = 360, Joystick1Button19 = 369
    }
}

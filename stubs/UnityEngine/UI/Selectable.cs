// Stand-in for the Unity engine (UnityEngine.UI.Selectable, Button): nothing is drawn and no pointer
// events are raised. The host clicks a button with Click() (not Unity API), which does what a click
// does in Unity: onClick runs if the button is active, enabled and interactable.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        /// <summary>Host side (not Unity API): the Selectable last selected (Unity keeps it in the EventSystem).</summary>
        public static Selectable Selected { get; private set; }

        public bool interactable { get; set; } = true;

        public void Select() { Selected = this; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>Host side (not Unity API): a click, ignored unless the button is active, enabled and interactable.</summary>
        public void Click()
        {
            if (interactable && enabled && gameObject.activeInHierarchy) onClick.Invoke();
        }
    }
}

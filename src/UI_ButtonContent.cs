using UnityEngine.Events;

/// <summary>
/// One button of a UI_ModalPanel: its label and what a click does. A null callback only closes the
/// panel.
/// </summary>
public class UI_ButtonContent {
    public string label;
    public UnityAction callback;

    public UI_ButtonContent (string label, UnityAction callback) {
        this.label = label;
        this.callback = callback;
    }
}

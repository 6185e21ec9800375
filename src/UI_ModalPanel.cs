using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal message with an optional icon and a row of buttons, one per UI_ButtonContent. A click
/// closes the panel and then runs that button's callback (so a callback may open the panel again).
/// The panel object may carry a PauseGame to pause while it is open.
/// </summary>
public class UI_ModalPanel : MonoBehaviour {
    public static UI_ModalPanel instance;

    // The panel's content, shown and hidden; it starts inactive. Keep it a child, so this
    // behaviour stays reachable while the panel is closed.
    [SerializeField] private GameObject panel;
    [SerializeField] private Text messageText;
    [SerializeField] private Image iconImage;
    // An inactive Button with a Text child for its label; each button shown is a copy of it,
    // placed beside it.
    [SerializeField] private Button buttonTemplate;
    [SerializeField] private string defaultButtonLabel = "OK";

    private List<Button> buttons = new List<Button>();

    void Awake () {
        instance = this;
    }

    /// <summary>
    /// A message with a single button that only closes the panel.
    /// </summary>
    public void show (string text) {
        show(text, null, new UI_ButtonContent(defaultButtonLabel, null));
    }

    public void show (string text, Sprite icon, params UI_ButtonContent[] contents) {
        clearButtons();

        messageText.text = text;
        if (iconImage != null) {
            iconImage.sprite = icon;
            iconImage.enabled = (icon != null);
        }

        foreach (UI_ButtonContent content in contents) {
            buttons.Add(makeButton(content));
        }

        panel.SetActive(true);

        // The first button takes the keyboard and gamepad focus.
        if (buttons.Count > 0) {
            buttons[0].Select();
        }
    }

    public void closePanel () {
        clearButtons();
        panel.SetActive(false);
    }

    private Button makeButton (UI_ButtonContent content) {
        Button button = Instantiate(buttonTemplate, buttonTemplate.transform.parent);
        button.gameObject.SetActive(true);

        Text label = button.GetComponentInChildren<Text>(true);
        if (label != null) {
            label.text = content.label;
        }

        button.onClick.AddListener(() => {
            closePanel();
            if (content.callback != null) {
                content.callback();
            }
        });
        return button;
    }

    private void clearButtons () {
        foreach (Button button in buttons) {
            if (button != null) {
                Destroy(button.gameObject);
            }
        }
        buttons.Clear();
    }
}

/*
 * Controllable that pushes its text and layout settings onto the shared UI_DialogueBox.main and
 * shows it, and hides it on controlOff. Nothing happens when no dialogue box exists.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DialogText : MonoBehaviour, Controllable {
    public bool pause = false;
    public TextAnchor textAlignment;
    [TextArea(3, 10)]
    public string text;
    [Range(0, 2)]
    public int dialogueBackgroundIndex = 0;
    public Rect dialogueBox;
    public Vector2 anchorMin;
    public Vector2 anchorMax;
    public Color textColor = Color.black;
    public int fontSize = 64;

    public Coroutine showDialogue() {
        if (UI_DialogueBox.main == null) {
            return null;
        }
        UI_DialogueBox.main.setText(text);
        UI_DialogueBox.main.Text.color = textColor;
        UI_DialogueBox.main.Text.fontSize = fontSize;
        UI_DialogueBox.main.Text.alignment = textAlignment;
        UI_DialogueBox.main.ImageIndex = dialogueBackgroundIndex;
        UI_DialogueBox.main.AnchorMin = anchorMin;
        UI_DialogueBox.main.AnchorMax = anchorMax;
        // The Rect supplies size and center; its x and y matter only through center.
        UI_DialogueBox.main.Size = dialogueBox.size;
        UI_DialogueBox.main.Center = dialogueBox.center;

        // Returns the box's show coroutine so callers can yield on it; controlOn discards it.
        return UI_DialogueBox.main.show(pause);
    }

    public void hideDialogue() {
        if (UI_DialogueBox.main == null) {
            return;
        }
        UI_DialogueBox.main.hide();
    }

    public void controlOn() {
        showDialogue();
    }

    public void controlOff() {
        hideDialogue();
    }
}

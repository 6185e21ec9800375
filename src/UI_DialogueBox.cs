using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one dialogue box every DialogText shows itself through. show opens the box (pausing the game
/// if asked) and returns a coroutine that ends when the box closes: when the player presses
/// Interact, Jump or Submit, or when hide is called.
/// </summary>
public class UI_DialogueBox : MonoBehaviour {
    private const string submitButton = "Submit";

    public static UI_DialogueBox main;

    // The box's content, shown and hidden; it starts inactive. Keep it a child, so this behaviour
    // stays awake to run the wait.
    [SerializeField] private GameObject box;
    [SerializeField] private Text text;
    // The background styles; ImageIndex enables one of them.
    [SerializeField] private Image[] backgrounds;

    private int imageIndex;
    private Coroutine showing;
    private bool pausedGame;

    void Awake () {
        main = this;
    }

    public Text Text {
        get { return text; }
    }

    public int ImageIndex {
        get { return imageIndex; }
        set {
            imageIndex = value;
            for (int i = 0; i < backgrounds.Length; i++) {
                if (backgrounds[i] != null) {
                    backgrounds[i].enabled = (i == imageIndex);
                }
            }
        }
    }

    // The box's layout as DialogText describes it: the anchors, size and centre a RectTransform
    // would take. Kept here for the layout; the engine stand-in has no RectTransform to apply them.
    public Vector2 AnchorMin { get; set; }
    public Vector2 AnchorMax { get; set; }
    public Vector2 Size { get; set; }
    public Vector2 Center { get; set; }

    public void setText (string s) {
        text.text = s;
    }

    /// <summary>
    /// Opening the box again ends the wait of the previous show.
    /// </summary>
    public Coroutine show (bool pause) {
        hide();

        box.SetActive(true);
        if (pause) {
            PauseGame.Pause();
            pausedGame = true;
        }

        if (!gameObject.activeInHierarchy) {
            return null;
        }
        showing = StartCoroutine(waitForDismiss());
        return showing;
    }

    /// <summary>
    /// Closes the box and gives back the time it paused.
    /// </summary>
    public void hide () {
        if (showing != null) {
            StopCoroutine(showing);
            showing = null;
        }
        if (pausedGame) {
            PauseGame.Unpause();
            pausedGame = false;
        }
        box.SetActive(false);
    }

    private IEnumerator waitForDismiss () {
        // The press that opened the box may still be held; it has to be let go first, so it
        // can't close the box it opened.
        do {
            yield return null;
        } while (InputManager.Interact() || Input.GetButton("Jump") || Input.GetButton(submitButton));

        while (!(InputManager.InteractDown() || InputManager.JumpDown() || Input.GetButtonDown(submitButton))) {
            yield return null;
        }

        showing = null;
        hide();
    }
}

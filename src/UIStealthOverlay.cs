using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen overlay shown while the player is stealthed. The Image's colour set in the scene is the
/// full stealth look; the overlay starts transparent and fades between the two.
/// </summary>
public class UIStealthOverlay : MonoBehaviour {
    public static UIStealthOverlay current;

    [SerializeField] private Image overlay;
    [SerializeField] private float fadeTime = 0.3f;

    private Color shownColor;

    void Awake () {
        current = this;
        if (overlay == null) {
            overlay = GetComponent<Image>();
        }
        shownColor = overlay.color;
        overlay.color = HiddenColor;
    }

    public void fadeIn () {
        fadeTo(shownColor);
    }

    public void fadeOut () {
        fadeTo(HiddenColor);
    }

    private void fadeTo (Color target) {
        // A new fade starts from wherever the last one stopped.
        StopAllCoroutines();
        if (!gameObject.activeInHierarchy) {
            overlay.color = target;
            return;
        }
        Phaser.phase(this, new Phaser.GraphicColorPhaser(overlay), overlay.color, target, fadeTime);
    }

    private Color HiddenColor {
        get { return new Color(shownColor.r, shownColor.g, shownColor.b, 0f); }
    }
}

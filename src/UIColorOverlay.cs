using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen UI Image used for screen fades and flashes. The overlay of the open scene registers
/// itself in Awake and the static calls drive it. Fades run as coroutines on the overlay, in real
/// time, so they also finish while the game is paused. A new fade or flash replaces the one running.
/// Without an overlay the calls do nothing and the fades return null (a caller's yield then waits
/// one frame).
/// </summary>
public class UIColorOverlay : MonoBehaviour {
    private const float defaultFadeTime = 1f;

    private static UIColorOverlay main;

    [SerializeField] private Image overlay;
    [SerializeField] private Color damageColor = new Color(1f, 0f, 0f, 0.35f);
    [SerializeField] private float damageFadeTime = 0.35f;

    private Coroutine running;
    // True while a fadeTo or crossFade runs; flashes leave it false.
    private bool isFading;

    void Awake () {
        main = this;
        if (overlay == null) {
            overlay = GetComponent<Image>();
        }
    }

    public static void setColor (Color c) {
        if (main == null) {
            return;
        }
        main.stop();
        main.overlay.color = c;
    }

    /// <summary>
    /// Fades from the overlay's current colour to c. The returned coroutine ends when the colour is
    /// reached, or when another fade or flash replaces this one.
    /// </summary>
    public static Coroutine fadeTo (Color c, float time = defaultFadeTime) {
        if (main == null) {
            return null;
        }
        return main.play(main.overlay.color, c, time, true);
    }

    public static Coroutine crossFade (Color from, Color to, float time) {
        if (main == null) {
            return null;
        }
        return main.play(from, to, time, true);
    }

    /// <summary>
    /// Shows c at once, then fades it out to fully transparent over time.
    /// </summary>
    public static void flashColor (Color c, float time) {
        if (main == null) {
            return;
        }
        main.play(c, new Color(c.r, c.g, c.b, 0f), time, false);
    }

    /// <summary>
    /// A short flash of damageColor. It never interrupts a scripted fade (a warp, a level change).
    /// </summary>
    public static void playerDamageEffect () {
        if (main == null || main.isFading) {
            return;
        }
        flashColor(main.damageColor, main.damageFadeTime);
    }

    private Coroutine play (Color from, Color to, float time, bool scripted) {
        stop();

        // Coroutines can't run on an inactive object, so the target colour is applied at once.
        if (!gameObject.activeInHierarchy) {
            overlay.color = to;
            return null;
        }

        isFading = scripted;
        // A fade of 0 seconds or less completes inside StartCoroutine.
        running = StartCoroutine(fade(from, to, time));
        return running;
    }

    private void stop () {
        if (running != null) {
            StopCoroutine(running);
        }
        running = null;
        isFading = false;
    }

    private IEnumerator fade (Color from, Color to, float time) {
        float elapsed = 0f;
        while (elapsed < time) {
            overlay.color = Color.Lerp(from, to, elapsed / time);
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        overlay.color = to;
        isFading = false;
    }
}

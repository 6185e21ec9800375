using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades outisde sprites into transparency when Player enters a trigger.
/// Optional <see cref="oneShot"/> property fades once and destroys
/// self when transparent.
/// </summary>
public class SeeBehind : MonoBehaviour {

    public bool oneShot;
    public float alpha, fadeTime;

    private int residents = 0;
    private bool isEnabled = true;
    private Color[] originalColors;
    private SpriteRenderer[] affectedSprites;

    /// <summary>
    /// Cache original sprites and colors
    /// </summary>
    void Start () {
        affectedSprites = GetComponentsInChildren<SpriteRenderer>();
        // Restore target is the colors as they were at Start.
        originalColors = new Color[affectedSprites.Length];
        for (int i = 0; i < affectedSprites.Length; i++) {
            originalColors[i] = affectedSprites[i].color;
        }
    }

    /// <summary>
    /// Destroys gameObject immediately, without fading.
    /// </summary>
    public void destroy () {
        Destroy(gameObject);
    }

    /// <summary>
    /// If oneShot, fades to absence. If not, fades to see-through.
    /// </summary>
    void OnTriggerEnter2D (Collider2D incoming) {
        if (!isEnabled || !Player._PhysicsBody.contains(incoming)) return;
        residents++;
        // Counts player colliders inside, so only the first one to enter starts the fade and extra
        // colliders don't restart it.
        if (residents > 1) return;

        StopAllCoroutines();
        if (oneShot) {
            StartCoroutine(fadeToDeath(fadeTime));
        } else {
            fadeToAlpha(fadeTime);
        }
    }

    /// <summary>
    /// Fades gameObject back to its original state if still in existence.
    /// </summary>
    void OnTriggerExit2D (Collider2D outgoing) {
        if (!isEnabled || !Player._PhysicsBody.contains(outgoing)) return;
        residents--;
        // Restores only when the last player collider leaves, since residents counts each one that
        // entered.
        if (residents > 0) return;

        StopAllCoroutines();
        fadeToOriginal(fadeTime);
    }

    /// <summary>
    /// Retrieves array of sprite color copies, optionally setting alpha values.
    /// </summary>
    /// <returns>Copies of the current sprite colors.</returns>
    /// <param name="withAlpha">Sets all color alpha values if this value is at least zero.</param>
    Color[] getSpriteColors (float withAlpha = -1) {
        Color[] colors = new Color[affectedSprites.Length];
        for (int i = 0; i < colors.Length; i++) {
            colors[i] = affectedSprites[i].color;
            /// Set alpha individually before return; avoids resetting everything
            if (withAlpha >= 0f) colors[i].a = withAlpha;
        }
        return colors;
    }

    /// <summary>
    /// Fades the sprite to an increasingly see-through state.
    /// </summary>
    /// <param name="t">Fade time</param>
    Coroutine fadeToAlpha (float t) {
        return Phaser.phase(this,
            Phaser.SpriteColorPhaser.getArray(affectedSprites),
            getSpriteColors(-1),
            getSpriteColors(alpha),
            t);
    }

    /// <summary>
    /// Fades the sprite back to its original state.
    /// </summary>
    /// <param name="t">The time value.</param>
    Coroutine fadeToOriginal (float t) {
        return Phaser.phase(this,
            Phaser.SpriteColorPhaser.getArray(affectedSprites),
            getSpriteColors(-1),
            originalColors,
            t);
    }

    /// <summary>
    /// Fades to see-through, then destroys the underlying GameObject
    /// </summary>
    IEnumerator fadeToDeath (float t) {
        // Cleared before fading so later enter and exit events are ignored and an exit can't undo
        // the one-shot fade.
        isEnabled = false;
        // Waits for the fade to finish before destroying.
        yield return fadeToAlpha(t);
        destroy();
    }

}

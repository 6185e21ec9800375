/*
 * Treats every SpriteRenderer under this object as one body for coloring. Awake stores the
 * starting colors as the base of a stack of per-part color layers. Adding a layer pushes one
 * uniform color, and removing a layer pops back to the one beneath but never removes the base.
 * Flashes and gradients change no layers and finish on the top layer's colors. Each public color
 * call stops running coroutines first, so only the newest effect animates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SpriteBody : MonoBehaviour {
    private SpriteRenderer[] parts;
    private Stack<Color[]> colorLayers = new Stack<Color[]>();
	// Use this for initialization
	void Awake () {
        parts = GetComponentsInChildren<SpriteRenderer>();
        Color[] start = new Color[parts.Length];
        for (int i = 0; i < parts.Length; i++) {
            start[i] = parts[i].color;
        }
        colorLayers.Push(start);
    }

    public int Count {
        get {
            return parts.Length;
        }
    }

    public GameObject[] getGameObjects() {
        GameObject[] objects = new GameObject[Count];
        for (int i = 0; i < Count; i++) {
            objects[i] = parts[i].gameObject;
        }
        return objects;
    }

    /// <summary>
    /// The getter reads only the first part's order, while the setter writes the same value to
    /// every part.
    /// </summary>
    public int SortingOrder {
        get {
            return parts[0].sortingOrder;
        }
        set {
            foreach (SpriteRenderer r in parts) {
                r.sortingOrder = value;
            }
        }
    }

    public Color[] Colors {
        get {
            Color[] result = new Color[parts.Length];
            for (int i = 0; i < parts.Length; i++) {
                result[i] = parts[i].color;
            }
            return result;
        }
        // value is indexed per part, so it needs at least Count entries; parts that have been
        // destroyed are skipped.
        set {
            for (int i = 0; i < parts.Length; i++) {
                if (parts[i] != null) {
                    parts[i].color = value[i];
                }
            }
        }
    }

    public Coroutine addColorLayer (Color c, float fadeTime) {
        StopAllCoroutines();
        colorLayers.Push(Extensions.getArray(c,Count));
        if (fadeTime > 0) {
            // Fades from the current colors toward the newly pushed layer.
            return StartCoroutine(fadeOut(Colors,fadeTime));
        }
        else {
            Colors = colorLayers.Peek();
            return null;
        }
    }

    public Coroutine removeColorLayer(float fadeTime = 0) {
        StopAllCoroutines();
        if (colorLayers.Count <= 1) {
            return null;
        }
        if (fadeTime > 0) {
            // The popped colors become the fade's start, blending toward the layer now on top.
            return StartCoroutine(fadeOut(colorLayers.Pop(), fadeTime));
        }
        else {
            colorLayers.Pop();
            Colors = colorLayers.Peek();
            return null;
        }
    }

    public Coroutine applyGradient(Gradient g, float t) {
        // A coroutine cannot start on an inactive object, so the call then returns null and
        // changes nothing, as it also does for a time of zero or less.
        if (t <= 0 || gameObject.activeInHierarchy == false) {
            return null;
        }
        StopAllCoroutines();
        return StartCoroutine(applyGradient(Extensions.getArray(g, Count), t));
    }

    public Coroutine flashColor(Color c, float t) {
        StopAllCoroutines();
        return StartCoroutine(fadeOut(Extensions.getArray(c, Count), t));
    }

    IEnumerator fadeOut(Color[] start, float t) {
        float i = 0;
        while (i <= 1) {
            // i grows by deltaTime / t each frame and the blend is capped at 1, so the final frame
            // lands exactly on the top layer; t = 0.5 at 60 fps takes about 30 frames.
            i += (1 / t) * Time.deltaTime;
            Colors = Extensions.Lerp(Colors, start, colorLayers.Peek(), Mathf.Min(1, i));
            yield return null;
        }
    }

    IEnumerator fadeIn(Color[] end, float t) {
        float i = 0;
        while (i <= 1) {
            Colors = Extensions.Lerp(Colors, colorLayers.Peek(), end, i);
            if (i >= 1) yield break;
            i = Mathf.Min(1, i + (1 / t) * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator applyGradient(Gradient[] g, float t) {
        float i = 0;
        while (i <= 1) {
            if (i < 1) {
                Colors = Extensions.Evaluate(g, i);
            }
            else {
                Colors = colorLayers.Peek();
                yield break;
            }
            i = Mathf.Min(1, i + (1 / t) * Time.deltaTime);
            yield return null;
        }
    }
}

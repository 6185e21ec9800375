using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar shown in the world (prefab "UI/UI_WorldProgressBar"). It fills as progress time is
/// added, over the time it was initialized with, coloured by the gradient at the filled fraction.
/// </summary>
public class UI_WorldProgressBar : MonoBehaviour {
    private const string resourcesPath = "UI/UI_WorldProgressBar";

    // The filled Image; the first Image in this object or its children when not wired.
    [SerializeField] private Image fill;

    private float time;
    private float progress;
    private Gradient color;

    void Awake () {
        if (fill == null) {
            fill = GetComponentInChildren<Image>();
        }
    }

    public void initialize (float time, Gradient color) {
        this.time = time;
        this.color = color;
        progress = 0f;
        refresh();
    }

    public void addProgressTime (float t) {
        progress = Mathf.Min(progress + t, time);
        refresh();
    }

    public bool isCompleted {
        get { return progress >= time; }
    }

    private void refresh () {
        // A bar of 0 seconds is full from the start.
        float filled = time > 0f ? progress / time : 1f;
        fill.fillAmount = filled;
        if (color != null) {
            fill.color = color.Evaluate(filled);
        }
    }

    /// <summary>
    /// Spawns a bar as a child of parent at offset (local), scaled by scale, already initialized.
    /// </summary>
    public static UI_WorldProgressBar createOn (Transform parent, Vector2 offset, Vector2 scale, float time, Gradient color) {
        GameObject instance = Instantiate(Resources.Load<GameObject>(resourcesPath), parent);
        instance.transform.localPosition = offset;
        instance.transform.localScale = new Vector3(scale.x, scale.y, 1f);

        UI_WorldProgressBar bar = instance.GetComponentInChildren<UI_WorldProgressBar>();
        bar.initialize(time, color);
        return bar;
    }
}

/*
 * Spawns and animates a short-lived text label. createAt, or createOver, which aims at the top
 * center of a collider, loads the prefab from Resources and copies the settings in. It also sets
 * the first frame's scale, rotation, position and color. Each Update after the start delay turns
 * elapsed time into a fraction of duration and samples the settings' curves and gradient to
 * rotate, move, resize and tint the text. The object is destroyed once duration passes. attachTo
 * makes the position follow a transform instead of the fixed origin.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour {
    private const string resourcesPath = "UI/FloatingText";

    public FloatingTextSettings settings;

    private Transform parent;
    private Vector2 offset;

    private Timer startDelayTimer;
    private TextMesh textMesh;

    private float elapsed;
    private float startingRotation;
    private Vector2 origin, startingScale;

    void Awake () {
        GetComponent<Renderer>().sortingLayerName = "VFX";
        textMesh = GetComponent<TextMesh>();
    }

    /// <summary>
    /// Start runs after createAt has filled settings, because Instantiate runs only Awake right
    /// away; Start comes later, before the first Update.
    /// </summary>
    void Start () {
        startDelayTimer = new Timer(settings.startDelay);
        startDelayTimer.startTimer();        

        Vector3 rot = new Vector3(0f, 0f, startingRotation);
        transform.rotation = Quaternion.Euler(rot);
    }

    public void setText (string txt) {
        textMesh.text = txt;
    }

    public void attachTo (Transform t) {
        // Keeps the current distance to t so the text follows it at that spacing.
        offset = transform.position - t.position;
        parent = t;
    }

    void Update () {
        if (startDelayTimer.isActive())
        return;

        elapsed += Time.deltaTime;
        // Destroy takes effect after the frame, so the rest of this Update still runs once more.
        if (elapsed > settings.duration)
        Destroy(this.gameObject);

        // Normalize time
        float e = elapsed / settings.duration;

        // Rotate over time
        Quaternion rot = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + settings.zRotationOverLifetime.Evaluate(e));
        transform.rotation = rot;

        // Move over time
        Vector2 pos = (parent == null) ? origin : (Vector2)parent.position + offset;

        // Movement curves give an absolute offset from the base point, not a per-frame step.
        pos.x += settings.movementOverLifetime.x.Evaluate(e);
        pos.y += settings.movementOverLifetime.y.Evaluate(e);

        // Resize over time
        Vector2 scale = startingScale;
        // Size curves multiply startingScale, so a curve value of 1 keeps the starting size.
        scale.x *= settings.sizeOverLifetime.x.Evaluate(e);
        scale.y *= settings.sizeOverLifetime.y.Evaluate(e);


        transform.position = pos;
        transform.localScale = scale;

        // Alter color over time
        textMesh.color = settings.color.Evaluate(e);
    }

    public static FloatingText createAt (Vector2 position, FloatingTextSettings animationSettings) {
        if (animationSettings == null)
        return null;

        GameObject instantiation = Instantiate(Resources.Load<GameObject>(resourcesPath), position + animationSettings.offset, Quaternion.identity);

        // Get script and send the settings through
        FloatingText ft = instantiation.GetComponent<FloatingText>();
        ft.settings = animationSettings;
        ft.startingScale = animationSettings.startingScale;
        
        // This matches the scale that Update would give near the start, so the text does not jump
        // in size when animation begins.
        Vector2 resize = animationSettings.startingScale;
        resize.x *= animationSettings.sizeOverLifetime.x.Evaluate(0f);
        resize.y *= animationSettings.sizeOverLifetime.y.Evaluate(0f);

        ft.transform.localScale = resize;
        ft.transform.rotation = Quaternion.Euler(0f, 0f, animationSettings.startingZ);
        ft.startingRotation = ft.transform.rotation.eulerAngles.z;
        ft.origin = ft.transform.position;
        ft.setText(animationSettings.defaultText);

        ft.GetComponent<TextMesh>().color = animationSettings.color.Evaluate(0f);

        return ft;
    }

    public static FloatingText createOver (GameObject body, FloatingTextSettings animationSettings) {
        if (animationSettings == null)
            return null;

        Collider2D c = body.GetComponent<Collider2D>();

        if (c == null)
            return createAt(body.transform.position, animationSettings);

        // Places the text at the top center of the collider's bounds; without a collider the
        // body's pivot is used.
        return createAt(new Vector2(c.bounds.center.x, c.bounds.max.y), animationSettings);
    }
}

[System.Serializable]
public class FloatingTextSettings {
    
    public string defaultText;

    public float startDelay, duration;
    public Vector2 startingScale;
    public float startingZ;
    public Vector2 offset;
    public Gradient color;
    public Vector2Curve sizeOverLifetime;
    public Vector2Curve movementOverLifetime;
    public AnimationCurve zRotationOverLifetime;

    /// <summary>
    /// Gradient and AnimationCurve are reference types, so the copy shares those objects with
    /// other. defaultText and the value fields can change on the copy without touching the source.
    /// </summary>
    public FloatingTextSettings (FloatingTextSettings other) {
        defaultText = other.defaultText;
        startDelay = other.startDelay;
        duration = other.duration;
        startingScale = other.startingScale;
        startingZ = other.startingZ;
        offset = other.offset;
        color = other.color;
        sizeOverLifetime = other.sizeOverLifetime;
        movementOverLifetime = other.movementOverLifetime;
        zRotationOverLifetime = other.zRotationOverLifetime;
    }
}

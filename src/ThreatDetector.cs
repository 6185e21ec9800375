/*
 * A Detector that, while a collider on collisionLayers stays in its trigger and isColliding holds,
 * passes that object's Combatant and the stealthDetection flag to the GuardAI in its parents. It
 * can also fade its child sprite toward a translucent red, and back to the stored normal colour,
 * through Phaser over 0.125 seconds.
 */
using UnityEngine;

public class ThreatDetector : Detector
{
    private const float COLOR_FADE_TIME = 0.125f;

    public bool stealthDetection;
    private GuardAI AIBrain;
    private SpriteRenderer cachedGraphic;

    private static Color NormalColor = new Color(0, 0, 0, 0);
    private static Color NoVisionColor = new Color(1, 0, 0, 0.25f);

    private void Start()
    {
        AIBrain = GetComponentInParent<GuardAI>();
    }

    void OnTriggerStay2D(Collider2D incoming)
    {
        if (!collisionLayers.containsLayer(incoming.gameObject.layer))
        {
            return;
        }

        if (AIBrain != null && isColliding())
        {
            AIBrain.tryDetectThreat(incoming.GetComponent<Combatant>(), stealthDetection);
        }
    }

    public void setGraphicColor()
    {
        cachedGraphic = GetComponentInChildren<SpriteRenderer>();
        // NormalColor is static and starts as transparent black. The first setGraphicColor call on
        // any instance stores that sprite's colour as the normal colour that every instance
        // shares.
        if (NormalColor == new Color(0, 0, 0, 0))
        {
            NormalColor = cachedGraphic.color;
        }

        // Stops this component's coroutines before starting a new fade.
        StopAllCoroutines();
        Phaser.phase(this, new Phaser.SpriteColorPhaser(cachedGraphic), cachedGraphic.color, ThreatDetector.NoVisionColor, COLOR_FADE_TIME);
    }

    public void resetGraphicColor()
    {
        // cachedGraphic is set only in setGraphicColor, so a reset that comes before any set does
        // nothing.
        if (cachedGraphic == null)
        {
            return;
        }

        StopAllCoroutines();
        Phaser.phase(this, new Phaser.SpriteColorPhaser(cachedGraphic), cachedGraphic.color, ThreatDetector.NormalColor, COLOR_FADE_TIME);
    }
}

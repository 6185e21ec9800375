using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the scripted scenes. Play runs cinematicScript, which opens with enterCinematicMode and
/// closes with exitCinematicMode; OnEnter freezes every entity (subclasses unfreeze their actors
/// after base.OnEnter) and OnExit thaws them. The component stays disabled until a scene plays;
/// while it plays, Tab (or Select on a gamepad) skips straight to exitCinematicMode, which is why
/// each OnExit puts the scene in its final state. Escape stays with the pause menu.
/// A level starts one through Play: a TriggerRegion calling "Play" on this object, another script
/// (NekodemusAI's deathCinematic) or the subclass itself (Cinematic_Outro from Start).
/// </summary>
public class Cinematic : MonoBehaviour
{
    /// <summary>
    /// Speech bubble prefabs shown over the speaker of a line; speech picks one by index. Left
    /// empty, lines are shown without a bubble.
    /// </summary>
    public SpeechBubble[] speechBubbles;

    /// <summary>
    /// True from enterCinematic until exitCinematicMode ends; player abilities are refused while
    /// it is set.
    /// </summary>
    public static bool CinematicMode { get; protected set; }

    /// <summary>
    /// Only the entities this scene froze are thawed again, so freezes made elsewhere stay.
    /// </summary>
    private List<Entity> frozenEntities;

    /// <summary>
    /// Disabled until played, so Update (the skip check) only runs during the scene.
    /// </summary>
    protected virtual void Awake()
    {
        enabled = false;
    }

    void Update()
    {
        if (InputManager.UIToggleDown())
        {
            skip();
        }
    }

    /// <summary>
    /// A scene destroyed mid-play (a level load) must not leave the player's abilities locked.
    /// </summary>
    void OnDestroy()
    {
        if (enabled)
        {
            CinematicMode = false;
        }
    }

    public virtual Coroutine Play()
    {
        return StartCoroutine(cinematicScript());
    }

    /// <summary>
    /// Runs when the scene begins, before its first line: freezes every entity that is not frozen
    /// yet.
    /// </summary>
    protected virtual void OnEnter()
    {
        frozenEntities = Entity.freezeAllEntities();
    }

    /// <summary>
    /// Runs when the scene ends, played through or skipped: thaws what OnEnter froze, except
    /// entities destroyed during the scene.
    /// </summary>
    protected virtual void OnExit()
    {
        if (frozenEntities == null)
        {
            return;
        }
        frozenEntities.RemoveAll(e => e == null);
        Entity.freezeAllEntities(frozenEntities, false);
        frozenEntities = null;
    }

    /// <summary>
    /// The scene itself; the default one only enters and leaves cinematic mode.
    /// </summary>
    protected virtual IEnumerator cinematicScript()
    {
        yield return enterCinematicMode();
        yield return exitCinematicMode();
    }

    protected virtual IEnumerator enterCinematic()
    {
        CinematicMode = true;
        OnEnter();
        enabled = true;
        yield return null;
    }

    protected virtual IEnumerator exitCinematic()
    {
        enabled = false;
        if (UI_DialogueBox.main != null)
        {
            UI_DialogueBox.main.hide();
        }
        OnExit();
        yield return null;
    }

    protected Coroutine enterCinematicMode()
    {
        return StartCoroutine(enterCinematic());
    }

    /// <summary>
    /// CinematicMode is cleared here rather than in exitCinematic, so overrides of exitCinematic
    /// still end cinematic mode.
    /// </summary>
    protected Coroutine exitCinematicMode()
    {
        return StartCoroutine(exitCinematicModeRoutine());
    }

    private IEnumerator exitCinematicModeRoutine()
    {
        yield return StartCoroutine(exitCinematic());
        CinematicMode = false;
    }

    /// <summary>
    /// Shows one line in the dialogue box with a speech bubble (speechBubbles[bubbleIndex]) over
    /// its speaker; yield it to wait until the box is closed.
    /// </summary>
    protected Coroutine speech(DialogText line, Character speaker, int bubbleIndex = 0)
    {
        return StartCoroutine(speak(line, speaker, bubbleIndex));
    }

    private IEnumerator speak(DialogText line, Character speaker, int bubbleIndex)
    {
        SpeechBubble bubble = createBubble(speaker, bubbleIndex);
        yield return line.showDialogue();
        // The bubble may already have ended its own lifeTime.
        if (bubble != null)
        {
            bubble.Death();
        }
    }

    private SpeechBubble createBubble(Character speaker, int index)
    {
        if (speaker == null || speechBubbles == null || index < 0 || index >= speechBubbles.Length || speechBubbles[index] == null)
        {
            return null;
        }
        SpeechBubble bubble = Instantiate(speechBubbles[index], speaker.actor.Overhead.position, Quaternion.identity);
        bubble.attachTo(speaker);
        return bubble;
    }

    /// <summary>
    /// Walks the character to the position, then turns it to the given direction (-1 left, 1
    /// right).
    /// </summary>
    protected IEnumerator walkAndFace(Character character, Vector3 position, int direction)
    {
        yield return character.moveTo(position);
        character.faceDirection(direction);
    }

    /// <summary>
    /// Stops the script where it is and leaves through exitCinematicMode. The screen overlay is
    /// faded back in first, since the script may have been cut off while faded to black.
    /// </summary>
    private void skip()
    {
        StopAllCoroutines();
        UIColorOverlay.fadeTo(new Color(0, 0, 0, 0));
        exitCinematicMode();
    }
}

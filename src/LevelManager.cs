/*
 * Runs scene transitions and the per-level stats that go into save data. Each transition is a
 * coroutine on the current manager: wait, fade the overlay to black, set isLoadingOrQuitting, then
 * load a scene by build index. After the load, the new scene's manager restores save data, places
 * the player at playerSpawnPoint and restarts the clear-time clock. save and load move gold found,
 * detections, clear time and completion through PackagedLevelManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class LevelManager : MonoBehaviour, SaveableComponent
{
    /// <summary>
    /// Each manager overwrites this in Awake, so the most recently woken one is current; the static
    /// entry points return null while it is unset.
    /// </summary>
    public static LevelManager current;
    public static Vector3 playerSpawnPoint;
    public static bool isLoadingOrQuitting = false;

    public LevelCompleteSequence levelCompleteSequence;

    [SerializeField, ReadOnly]
    public int levelGold;
    [SerializeField, ReadOnly]
    public int goldFound;
    [SerializeField, ReadOnly]
    public int timesDetected;
    [SerializeField, ReadOnly]
    public float clearTime;

    private float clearTimeStart;

    public bool LevelCompleted { get; set; }

    private void Awake()
    {
        current = this;
    }

    /// <summary>
    /// Runs on every manager alive after a load, but only current continues. Data is loaded before
    /// the player is placed, and the clock starts last, so loading time is not added to clear time.
    /// </summary>
    protected virtual void OnLevelWasLoaded(int level)
    {
        if (current != this)
            return;

        DataManager.main.loadGameFromFile();
        DataManager.main.loadScene();

        Player._Position = playerSpawnPoint;
        UIColorOverlay.flashColor(Color.black, 1.5f);
        Player.main.freeze(false);
        Player.main.IsControllable = true;
        isLoadingOrQuitting = false;
        clearTimeStart = Time.time;
    }

    public static Coroutine LoadLevel(int level, float time = 0f, float fadeTime = 1f)
    {
        if (current == null)
            return null;
        return current.loadLevel(level, time, fadeTime);
    }

    public static Coroutine CompleteLevel(int nextLevel, float fadeTime = 1f)
    {
        if (current == null)
            return null;
        return current.StartCoroutine(current.levelCompleted(nextLevel, fadeTime));
    }

    public Coroutine loadLevel(int level, float time, float fadeTime = 1f)
    {
        return StartCoroutine(loadLevelIn(level, time, fadeTime));
    }

    public static Coroutine ReloadLevel(float time)
    {
        if (current == null)
            return null;
        return current.reloadLevel(time);
    }

    public Coroutine reloadLevel(float time)
    {
        return StartCoroutine(reloadLevelIn(time));
    }

    private IEnumerator reloadLevelIn(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        UIColorOverlay.setColor(new Color(0f, 0f, 0f, 0f));
        // The overlay is set to transparent black first so the fade starts from clear.
        yield return UIColorOverlay.fadeTo(Color.black, 1f);
        Destroy(Player._GameObject);
        isLoadingOrQuitting = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    private IEnumerator levelCompleted(int nextLevel, float fadeTime)
    {
        // fadeTime here is only a delay before the sequence starts; each fade below takes a fixed
        // 1 second.
        yield return new WaitForSeconds(fadeTime);

        MusicController.master.FadeAllOut();

        UIColorOverlay.setColor(new Color(0f, 0f, 0f, 0f));
        yield return UIColorOverlay.fadeTo(Color.black, 1f);

        // Without a completion sequence the screen stays black and the next level loads at once.
        if (levelCompleteSequence != null)
        {
            levelCompleteSequence.clearTime = clearTime;
            // Best clear time and deaths come from the stored per-scene stats; the other figures
            // come from this manager.
            levelCompleteSequence.bestClearTime = DataManager.MetaGameStats[SceneManager.GetActiveScene()].clearTime_best;
            levelCompleteSequence.goldFound = goldFound;
            levelCompleteSequence.levelGold = levelGold;
            levelCompleteSequence.timesDetected = timesDetected;
            levelCompleteSequence.deaths = DataManager.MetaGameStats[SceneManager.GetActiveScene()].deaths;
            levelCompleteSequence.gameObject.SetActive(true);

            yield return UIColorOverlay.fadeTo(new Color(0f, 0f, 0f, 0f), 1f);
            yield return levelCompleteSequence.playSequence();
            yield return UIColorOverlay.fadeTo(Color.black, 1f);
        }

        isLoadingOrQuitting = true;
        SceneManager.LoadScene(nextLevel);
    }

    private IEnumerator loadLevelIn(int level, float seconds, float fadeTime = 1f)
    {
        yield return new WaitForSeconds(seconds);

        UIColorOverlay.setColor(new Color(0f, 0f, 0f, 0f));
        yield return UIColorOverlay.fadeTo(Color.black, fadeTime);
        isLoadingOrQuitting = true;
        SceneManager.LoadScene(level);
    }

    private void OnApplicationQuit()
    {
        isLoadingOrQuitting = true;
    }

    public PackagedComponent save()
    {
        // Adds the time since the last save or level load to clearTime and restarts the clock, so
        // repeated saves never count the same time twice. Example: clock started at 10 s, a save
        // at 70 s adds 60, another at 100 s adds 30.
        clearTime += Time.time - clearTimeStart;
        clearTimeStart = Time.time;

        return new PackagedLevelManager(this, this);
    }

    public bool load(PackagedComponent p)
    {
        PackagedLevelManager pa = p as PackagedLevelManager;
        
        // Any other package type returns false and leaves the fields unchanged; levelGold is not
        // restored here.
        if (pa == null)
            return false;

        goldFound = pa.goldFound;
        timesDetected = pa.timesDetected;
        clearTime = pa.clearTime;
        LevelCompleted = pa.completed;

        return true;
    }

    public static int Level
    {
        get { return SceneManager.GetActiveScene().buildIndex; }
    }
}

[System.Serializable]
public class PackagedLevelManager : PackagedComponent
{
    public int goldFound;
    public int timesDetected;
    public float clearTime;
    public bool completed;

    public PackagedLevelManager(SaveableComponent c, LevelManager manager)
        : base(c)
    {
        goldFound = manager.goldFound;
        timesDetected = manager.timesDetected;
        clearTime = manager.clearTime;
        completed = manager.LevelCompleted;

    }
}

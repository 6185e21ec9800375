/*
 * Drives the end-of-level screen as one coroutine: it steps the Animator's Stage integer through
 * 1, 2 and 3, reveals each enabled statistic in turn with a counting animation, shows a rank from
 * getPlayerRank, saves the meta-game stats, then waits until endSequence is called. All waits use
 * WaitForSecondsRealtime, so their length does not depend on Time.timeScale. The two generic
 * counters share one pattern: show the title, wait, count up in statCountColor while statCountLoop
 * plays, then fade back to the text's own color.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
// Shows a sequence of statistics upon level completion. At the end of the sequence, the player can quit the game or
//  move on to the next level.
public class LevelCompleteSequence : MonoBehaviour {
    const float STAT_VALUE_DELAY = 1f;
    const float STAT_VALUE_TICK_TIME = 0.1f;
    const float STAT_VALUE_COUNT_TIME = 1f;
    const float STAT_COLORFADE_TIME = 0.5f;
    const float STAT_FINALRANK_DELAY = 1.75f;
    /// <summary>
    /// Each detection multiplies the score by 0.98 and each death by 0.9666, so three deaths leave
    /// about 90% of it.
    /// </summary>
    const float DETECTION_PENALTY = 0.02f;
    const float DEATH_PENALTY = 0.0334f;
    const string ANIMATOR_INT_NAME = "Stage";
    const string SCREENSHOT_NAME_PREFIX = "ThieveryScreenshot_";

    // The amount of time to wait before beginning the sequence.
    public float initialDelay;
    /// <summary>
    /// A bestClearTime of infinity means there is no earlier best; clearTimeCounter writes a new
    /// best for the active scene when clearTime beats it.
    /// </summary>
    public float clearTime, clearTimePar, bestClearTime;
    public int goldFound, levelGold, timesDetected, deaths;

    // The color to make the counter while applying statistics.
    public Color statCountColor;

    public SequenceStats clearTimeStat, goldFoundStat, timesDetectedStat, deathsStat, finalRank;
    public Text levelTitleText;

    public Selectable defaultSelection;

    [SerializeField]
    Animator animator;
    [SerializeField]
    AudioSource statCountLoop;
    [SerializeField]
    SoundKit soundKit;

    /// <summary>
    /// Set only by endSequence; the last loop of sequence polls it every frame.
    /// </summary>
    bool userExit;

    /// <summary>
    /// Eleven ranks from lowest to highest; getPlayerRank maps a 0–1 score onto them, so only a
    /// score of exactly 1 reaches the last.
    /// </summary>
    string[] PLAYER_RANKS = new string[] { "AFK", "Beggar", "Street Urchin", "Pickpocket", "Scoundrel",
                                           "Burglar", "Thief", "Master Thief", "Shadow", "Spectre", "Perfect!" };

    // Starts the level completion sequence.
    public Coroutine playSequence() {
        // The returned Coroutine lets a caller yield until the whole sequence, including the wait
        // for endSequence, is done.
        return StartCoroutine(sequence());
    }

    // Marks the sequence as ended, allowing the player to continue.
    public void endSequence() {
        userExit = true;
    }

    // Begins the level completion sequence.
    IEnumerator sequence() {
        yield return new WaitForSecondsRealtime(initialDelay);

        animator.SetInteger(ANIMATOR_INT_NAME, 1);
        soundKit.Play(0);
        yield return new WaitForSecondsRealtime(3f);

        animator.SetInteger(ANIMATOR_INT_NAME, 2);
        yield return new WaitForSecondsRealtime(2f);

        // Each counter is yielded, so stats appear strictly one after another, and a disabled stat
        // returns at once and adds no delay.
        yield return StartCoroutine(clearTimeCounter());
        yield return StartCoroutine(goldFoundCounter());
        yield return StartCoroutine(timesDetectedCounter());
        yield return StartCoroutine(deathCounter());

        soundKit.Play(2);
        finalRank.titleText.gameObject.SetActive(true);
        soundKit.Play(3);
        yield return new WaitForSecondsRealtime(STAT_FINALRANK_DELAY);
        finalRank.valueText.text = getPlayerRank();
        finalRank.valueText.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(2f);

        animator.SetInteger(ANIMATOR_INT_NAME, 3);

        // Saved after the counters, so any new best time written by clearTimeCounter is included.
        DataManager.MetaGameStats.saveToFile();

        while(!userExit) { yield return null; }
    }

    IEnumerator clearTimeCounter() {
        if(!clearTimeStat.Enabled) { yield break; }

        string suffix = float.IsInfinity(bestClearTime) ? " (Best: None)" : " (Best: " + Utils.getFormattedTime(bestClearTime) + ")";
        yield return StartCoroutine(genericTimeCounter(clearTimeStat, clearTime, suffix));

        // Only a strictly smaller time counts as a new best; a tie keeps the old one and shows no
        // bonus.
        if(clearTime < bestClearTime) {
            DataManager.MetaGameStats[SceneManager.GetActiveScene()].clearTime_best = clearTime;
            clearTimeStat.valueText.text = Utils.getFormattedTime(clearTime) + " (NEW BEST!)";
            soundKit.Play(4);
            clearTimeStat.bonus.SetActive(true);
            yield return new WaitForSecondsRealtime(1.5f);
        }
    }
    IEnumerator goldFoundCounter() {
        if(!goldFoundStat.Enabled) { yield break; }

        // The suffix shows the total, so 30 of 40 gold counts up to 30/40.
        yield return StartCoroutine(genericStatsCounter(goldFoundStat, goldFound, "/" + levelGold));

        // The bonus needs all the gold; with levelGold of 0 any non-negative count earns it.
        if(goldFound >= levelGold) {
            soundKit.Play(4);
            goldFoundStat.bonus.SetActive(true);
            yield return new WaitForSecondsRealtime(1f);
        }
    }
    IEnumerator timesDetectedCounter() {
        if(!timesDetectedStat.Enabled) { yield break; }

        // With no detections there is no count: the value shows 0 at once, a color fade starts
        // without being waited on, and the bonus appears.
        if(timesDetected > 0) {
            yield return StartCoroutine(genericStatsCounter(timesDetectedStat, timesDetected, string.Empty));
        } else {
            timesDetectedStat.titleText.gameObject.SetActive(true);
            soundKit.Play(2);
            yield return new WaitForSecondsRealtime(1f);

            Color originalColor = timesDetectedStat.valueText.color;
            timesDetectedStat.valueText.gameObject.SetActive(true);
            timesDetectedStat.valueText.text = "0";
            Phaser.phase(this, new Phaser.GraphicColorPhaser(timesDetectedStat.valueText), statCountColor, originalColor, STAT_COLORFADE_TIME);

            soundKit.Play(4);
            timesDetectedStat.bonus.SetActive(true);
            yield return new WaitForSecondsRealtime(1f);
        }
    }
    IEnumerator deathCounter() {
        if(!deathsStat.Enabled) { yield break; }

        // Same zero case as timesDetectedCounter: no deaths shows 0 directly and earns the bonus.
        if(deaths > 0) {
            yield return StartCoroutine(genericStatsCounter(deathsStat, deaths, string.Empty));
        } else {
            deathsStat.titleText.gameObject.SetActive(true);
            soundKit.Play(2);
            yield return new WaitForSecondsRealtime(1f);

            Color originalColor = deathsStat.valueText.color;
            deathsStat.valueText.gameObject.SetActive(true);
            deathsStat.valueText.text = "0";
            Phaser.phase(this, new Phaser.GraphicColorPhaser(deathsStat.valueText), statCountColor, originalColor, STAT_COLORFADE_TIME);

            soundKit.Play(4);
            deathsStat.bonus.SetActive(true);
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    // A generic counter for elapsed time.
    IEnumerator genericTimeCounter(SequenceStats stat, float value, string suffix = "") {
        // The color is stored before it is overridden so the final fade returns to it.
        Color originalStatColor = stat.valueText.color;

        stat.titleText.gameObject.SetActive(true);
        soundKit.Play(2);
        yield return new WaitForSecondsRealtime(STAT_VALUE_DELAY);

        statCountLoop.Play();
        stat.valueText.color = statCountColor;
        stat.valueText.gameObject.SetActive(true);

        // The step is fixed from the real frame time, so the count lasts about
        // STAT_VALUE_COUNT_TIME even while Time.timeScale is 0. For example, 120 s at 0.016 s per
        // frame gives 1.92 s per step, about 62 steps. A value of 0 skips the loop.
        float countInterval = value * Time.unscaledDeltaTime / STAT_VALUE_COUNT_TIME;
        float counter = 0;
        while(counter < value) {
            counter = Mathf.Min(counter + countInterval, value);
            stat.valueText.text = Utils.getFormattedTime(counter) + suffix;
            yield return new WaitForSecondsRealtime(Time.smoothDeltaTime);
        }

        statCountLoop.Stop();
        yield return Phaser.phase(new Phaser.GraphicColorPhaser(stat.valueText), statCountColor, originalStatColor, STAT_COLORFADE_TIME);
    }
    // A generic counter for <valueDisplayed> / <maxValueDisplayed>.
    IEnumerator genericStatsCounter(SequenceStats stat, int value, string suffix = "") {
        Color originalStatColor = stat.valueText.color;

        stat.titleText.gameObject.SetActive(true);
        soundKit.Play(2);
        yield return new WaitForSecondsRealtime(STAT_VALUE_DELAY);

        statCountLoop.Play();
        stat.valueText.color = statCountColor;
        stat.valueText.gameObject.SetActive(true);

        // The step is rounded from the expected frame count and never drops below 1. For example,
        // 40 gold at 0.016 s per frame gives 0.64, rounded up to 1, so about 40 steps; 500 gives a
        // step of 8.
        int countInterval = Mathf.Max(Mathf.RoundToInt(value * Time.smoothDeltaTime / STAT_VALUE_COUNT_TIME), 1);
        int counter = 0;
        // The do-while shows the value at least once, so a value of 0 still displays 0 before the
        // fade.
        do {
            counter = Mathf.Min(counter + countInterval, value);
            stat.valueText.text = counter + suffix;
            yield return new WaitForSecondsRealtime(Time.smoothDeltaTime);
        } while(counter < value);

        statCountLoop.Stop();
        yield return Phaser.phase(new Phaser.GraphicColorPhaser(stat.valueText), statCountColor, originalStatColor, STAT_COLORFADE_TIME);
    }

    public void takeScreenshot() {
        // The file name holds the local date and time as day, month, year, then hours, minutes,
        // seconds.
        Application.CaptureScreenshot(SCREENSHOT_NAME_PREFIX + DateTime.Now.ToString("ddMMyyyy-HHmmss") + ".png");
    }

    string getPlayerRank() {
        // The score is the average of the time ratio, capped at 1, and the gold fraction. For
        // example, par 120 and clear 150 give 0.8; gold 30/40 gives 0.75; the average is 0.775.
        // Two detections make it 0.775 × 0.98² ≈ 0.744. A level without gold counts as all found.
        float score = (Mathf.Min(clearTimePar / clearTime, 1) + (levelGold > 0 ? (float)goldFound / levelGold : 1)) / 2;

        for(int i = 0; i < timesDetected; i++) { score *= 1 - DETECTION_PENALTY; }
        for(int i = 0; i < deaths; i++) { score *= 1 - DEATH_PENALTY; }
        // Clamping keeps the rank index in range, since more gold than levelGold can lift the
        // score above 1.
        score = Mathf.Clamp01(score);

        // The index is truncated: the 0.744 score above gives 7.44, so rank 7, Master Thief.
        return PLAYER_RANKS[(int)((PLAYER_RANKS.Length - 1) * score)];
    }

    // Selects the default selector.
    public void selectDefault() {
        defaultSelection.Select();
    }

    [Serializable]
    public class SequenceStats {
        public GameObject bonus;
        public Text titleText, valueText;
            
        public bool Enabled {
            // A stat counts as enabled only while its title's parent is active in the hierarchy,
            // so hiding that parent skips the stat.
            get { return titleText.transform.parent.gameObject.activeInHierarchy; }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD countdown for a timed controller. show hands it a Timer; the Text then shows the time left
/// while the Timer runs and is hidden once it ends.
/// </summary>
public class UI_Timer : MonoBehaviour {
    public static UI_Timer Instance;

    [SerializeField] private Text timerText;

    private Timer timer;

    void Awake () {
        Instance = this;
        if (timerText == null) {
            timerText = GetComponent<Text>();
        }
        timerText.enabled = false;
    }

    /// <summary>
    /// The caller may start the timer right after this call, so the full time is shown until then.
    /// </summary>
    public void show (Timer t) {
        timer = t;
        timerText.text = Utils.getFormattedTime(t.time);
        timerText.enabled = true;
    }

    void Update () {
        if (timer == null) {
            return;
        }
        if (!timer.isActive()) {
            timer = null;
            timerText.enabled = false;
            return;
        }
        timerText.text = Utils.getFormattedTime(timer.getTimeLeft());
    }
}

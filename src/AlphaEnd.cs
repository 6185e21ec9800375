/*
 * Waits for any key, then shows a modal survey dialog whose buttons either open SurveyURL before
 * returning to the title scene or return to it directly. Loading first sets Time.timeScale back to
 * 1, then loads the scene at build index loadedLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AlphaEnd : MonoBehaviour {
    private const string SurveyURL = "http://goo.gl/forms/YOUR_SURVEY_FORM_ID";
    private const string SURVEY_DIALOG =
        "Please take a moment to fill out a brief survey about your gameplay experience.";
    private const string BUTTON1_TXT = "Take the survey", BUTTON2_TXT = "No thanks";
    public int loadedLevel;

    void Update() {
        if(Input.anyKeyDown) {
            anyKeyPressed();
        }
    }

    void anyKeyPressed() {
        // Disabling the component stops Update, so further key presses cannot open the dialog
        // again.
        enabled = false;
        UI_ModalPanel.instance.show(SURVEY_DIALOG, null,
                                    new UI_ButtonContent(BUTTON1_TXT, survey),
                                    new UI_ButtonContent(BUTTON2_TXT, loadTitleScreen));
    }
    void survey() {
        Application.OpenURL(SurveyURL);
        loadTitleScreen();
    }
    void loadTitleScreen() {
        PauseGame.Unpause();
        SceneManager.LoadScene(loadedLevel);
    }
}

using UnityEngine;

/// <summary>
/// Opens the pause menu on Escape (or the gamepad's Start) and pauses the game; Escape again closes
/// every open menu and unpauses. Disabling it stops the key from opening menus, as during a level
/// change.
/// </summary>
public class UI_MenuManager : MonoBehaviour {
    public static UI_MenuManager Instance;

    [SerializeField] private GameObject pauseMenu;
    // Every other menu the manager closes: options, controls...
    [SerializeField] private GameObject[] menus;

    void Awake () {
        Instance = this;
    }

    void Update () {
        if (!InputManager.EscapeDown()) {
            return;
        }

        if (anyMenuOpen()) {
            closeAllMenus();
        } else if (pauseMenu != null) {
            pauseMenu.SetActive(true);
            PauseGame.Pause();
        }
    }

    /// <summary>
    /// Time is given back only if a menu was open, so a call with nothing open leaves a pause made
    /// elsewhere alone.
    /// </summary>
    public void closeAllMenus () {
        if (!anyMenuOpen()) {
            return;
        }

        if (pauseMenu != null) {
            pauseMenu.SetActive(false);
        }
        foreach (GameObject menu in menus) {
            if (menu != null) {
                menu.SetActive(false);
            }
        }
        PauseGame.Unpause();
    }

    private bool anyMenuOpen () {
        if (pauseMenu != null && pauseMenu.activeSelf) {
            return true;
        }
        foreach (GameObject menu in menus) {
            if (menu != null && menu.activeSelf) {
                return true;
            }
        }
        return false;
    }
}

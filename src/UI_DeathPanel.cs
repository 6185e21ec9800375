using System.Collections;
using UnityEngine;

/// <summary>
/// Shown when the player dies: after showDelay the panel appears, and the level reloads through
/// LevelManager reloadDelay seconds later (LevelManager then fades to black and loads the scene).
/// </summary>
public class UI_DeathPanel : MonoBehaviour {
    public static UI_DeathPanel Instance;

    // The panel's content; it starts inactive. Keep it a child, so this behaviour stays awake.
    [SerializeField] private GameObject panel;
    [SerializeField] private float showDelay = 1f;
    [SerializeField] private float reloadDelay = 3f;

    void Awake () {
        Instance = this;
    }

    public void beginSequence () {
        StopAllCoroutines();

        // Coroutines can't run on an inactive object, so the reload still happens, just without
        // the panel.
        if (!gameObject.activeInHierarchy) {
            LevelManager.ReloadLevel(showDelay + reloadDelay);
            return;
        }
        StartCoroutine(sequence());
    }

    private IEnumerator sequence () {
        yield return new WaitForSeconds(showDelay);
        if (panel != null) {
            panel.SetActive(true);
        }
        yield return LevelManager.ReloadLevel(reloadDelay);
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD row of abilities cooling down. An icon stays while its Timer runs, its Image fill showing the
/// part of the cooldown left, and is destroyed once the Timer ends.
/// </summary>
public class UI_CooldownBar : MonoBehaviour {
    public static UI_CooldownBar main;

    [SerializeField] private Transform iconParent;
    // Given to each icon's Animator, so its "Alert" trigger has something to play.
    [SerializeField] private RuntimeAnimatorController iconController;

    private Dictionary<Timer, UI_Icon> icons = new Dictionary<Timer, UI_Icon>();

    void Awake () {
        main = this;
        if (iconParent == null) {
            iconParent = transform;
        }
    }

    /// <summary>
    /// Shows icon until timer ends and returns it. A timer already shown has its old icon replaced.
    /// </summary>
    public UI_Icon addIcon (UI_Icon icon, Timer timer) {
        removeIcon(timer);

        icon.gameObject.transform.SetParent(iconParent, false);
        if (iconController != null) {
            icon.gameObject.GetComponent<Animator>().runtimeAnimatorController = iconController;
        }
        icons[timer] = icon;
        showTimeLeft(icon, timer);

        return icon;
    }

    void Update () {
        foreach (Timer timer in new List<Timer>(icons.Keys)) {
            if (timer.isActive()) {
                showTimeLeft(icons[timer], timer);
            } else {
                removeIcon(timer);
            }
        }
    }

    private void showTimeLeft (UI_Icon icon, Timer timer) {
        if (icon.gameObject != null) {
            icon.gameObject.GetComponent<Image>().fillAmount = 1f - timer.getRelativeTime();
        }
    }

    private void removeIcon (Timer timer) {
        UI_Icon icon;
        if (!icons.TryGetValue(timer, out icon)) {
            return;
        }
        icons.Remove(timer);
        if (icon.gameObject != null) {
            Destroy(icon.gameObject);
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD bar of the active abilities. Icon i stands for AbilityController's active ability i (a null
/// entry is a locked ability and leaves no icon); the selected one is tinted selectedColor, the
/// others unselectedColor.
/// </summary>
public class UI_AbilitySelectionBar : MonoBehaviour {
    public static UI_AbilitySelectionBar main;

    [SerializeField] private Transform iconParent;
    [SerializeField] private Color selectedColor = Color.white;
    [SerializeField] private Color unselectedColor = new Color(1f, 1f, 1f, 0.4f);

    private UI_Icon[] icons = new UI_Icon[0];
    private int selection;

    void Awake () {
        main = this;
        if (iconParent == null) {
            iconParent = transform;
        }
    }

    /// <summary>
    /// Replaces the icons shown, then marks the ability AbilityController has selected.
    /// </summary>
    public void buildBar (UI_Icon[] newIcons) {
        foreach (UI_Icon icon in icons) {
            if (icon != null && icon.gameObject != null) {
                Destroy(icon.gameObject);
            }
        }

        icons = newIcons ?? new UI_Icon[0];
        foreach (UI_Icon icon in icons) {
            if (icon != null) {
                icon.gameObject.transform.SetParent(iconParent, false);
            }
        }

        // A bar built in a new scene keeps the selection made before the load.
        AbilityController controller = AbilityController.main;
        if (controller != null && controller.ActiveAbilities != null && controller.ActiveAbilities.Length > 0) {
            selection = Math.Max(Array.IndexOf(controller.ActiveAbilities, controller.Selected), 0);
        }
        setSelection(selection);
    }

    public void setSelection (int index) {
        selection = index;
        for (int i = 0; i < icons.Length; i++) {
            if (icons[i] == null || icons[i].gameObject == null) {
                continue;
            }
            icons[i].gameObject.GetComponent<Image>().color = (i == selection) ? selectedColor : unselectedColor;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HUD row of inventory icons, one per InventoryItem held (the same item object PlayerInventory
/// adds and removes).
/// </summary>
public class UI_InventoryBar : MonoBehaviour {
    public static UI_InventoryBar main;

    [SerializeField] private Transform iconParent;

    private Dictionary<InventoryItem, UI_Icon> icons = new Dictionary<InventoryItem, UI_Icon>();

    void Awake () {
        main = this;
        if (iconParent == null) {
            iconParent = transform;
        }
    }

    public void addIcon (UI_Icon icon, InventoryItem item) {
        // An item shows one icon; adding it again replaces the old one.
        removeIcon(item);
        icon.gameObject.transform.SetParent(iconParent, false);
        icons[item] = icon;
    }

    public void removeIcon (InventoryItem item) {
        UI_Icon icon;
        if (item == null || !icons.TryGetValue(item, out icon)) {
            return;
        }
        icons.Remove(item);
        if (icon.gameObject != null) {
            Destroy(icon.gameObject);
        }
    }

    public void clearIcons () {
        foreach (UI_Icon icon in icons.Values) {
            if (icon.gameObject != null) {
                Destroy(icon.gameObject);
            }
        }
        icons.Clear();
    }
}

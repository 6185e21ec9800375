using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD gold counter. PlayerInventory calls Set whenever its gold changes; a counter in a newly
/// loaded scene starts from the inventory's current gold.
/// </summary>
public class UI_LootCounter : MonoBehaviour {
    public static UI_LootCounter main;

    [SerializeField] private Text goldText;

    void Awake () {
        main = this;
        if (goldText == null) {
            goldText = GetComponent<Text>();
        }
    }

    void Start () {
        if (PlayerInventory.master != null) {
            Set(PlayerInventory.master.Gold);
        }
    }

    /// <summary>
    /// Does nothing when the scene has no counter.
    /// </summary>
    public static void Set (int gold) {
        if (main == null) {
            return;
        }
        main.goldText.text = gold.ToString();
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD health bar. Each frame it shows Player.main's health as the fill of an Image and, when one
/// is wired, as "health/max" on a Text. Player hides it on death.
/// </summary>
public class UI_HealthBar_Player : MonoBehaviour {
    public static UI_HealthBar_Player playerBar;

    [SerializeField] private Image fill;
    [SerializeField] private Text healthText;

    void Awake () {
        playerBar = this;
    }

    void Update () {
        if (Player.main == null) {
            return;
        }

        // A max health of 0 shows an empty bar instead of dividing by zero.
        if (fill != null) {
            fill.fillAmount = Player.main.MaxHealth > 0 ? Player.main.PercentHealth : 0f;
        }
        if (healthText != null) {
            healthText.text = Player.main.Health + "/" + Player.main.MaxHealth;
        }
    }
}

/*
 * Offers one player ability for gold through the shared modal panel. Start builds the Purchase and
 * Cancel buttons, and controlOn shows the prompt with them. The Purchase button calls purchase,
 * which checks and deducts the gold and enables the ability. It then runs the optional effect,
 * rebuilds the bar for active skills and destroys the listed objects.
 */
using UnityEngine;
using UnityEngine.UI;
public class UnlockSkill : MonoBehaviour, Controllable
{
    private const string SKILL_NAME_COLOR = "#5600AEFF";
    private const string GOLD_COST_COLOR = "#FFB800FF";

    public int goldCost;
    /// <summary>
    /// This is an index into AbilityController.main.PlayerAbilities, read on each UnlockedSkill
    /// access, and the inspector limits it to 0 to 4.
    /// </summary>
    [Range(0, 4)]
    public int skillIndex;

    public MonoBehaviour onPurchaseEffect;

    public GameObject[] destroyOnPurchase;

    private UI_ButtonContent[] buttons;
    private string text = string.Empty;
    // Use this for initialization
    void Start()
    {
        buttons = new UI_ButtonContent[]
        {
            new UI_ButtonContent("Purchase", purchase), new UI_ButtonContent("Cancel",null)
        };
    }

    public void controlOn()
    {
        text = "Do you want to purchase <b><color=" + SKILL_NAME_COLOR + ">" + UnlockedSkill.abilityName + "</color></b> for <color=" + GOLD_COST_COLOR + ">" + goldCost + "</color> gold?";

        // buttons stays null until Start has run.
        UI_ModalPanel.instance.show(text, UnlockedSkill.icon, buttons);
    }

    public void controlOff()
    {
        UI_ModalPanel.instance.closePanel();
    }

    public void purchase()
    {
        // Equal gold is enough, so 50 gold with a goldCost of 50 succeeds and leaves 0.
        if (PlayerInventory.master.Gold >= goldCost)
        {
            UnlockedSkill.enabled = true;
            PlayerInventory.master.Gold -= goldCost;

            OnPurchaseEffect();

            UI_ModalPanel.instance.show("You purchased <b><color=" + SKILL_NAME_COLOR + ">" + UnlockedSkill.abilityName + "</color></b>!", null, new UI_ButtonContent[] { new UI_ButtonContent("OK", null) });

            if (UnlockedSkill is PlayerAbility_Active) // active skills go on the ability bar
            {
                AbilityController.main.buildBar();
            }

            //destroy things
            foreach(GameObject g in destroyOnPurchase)
            {
                Destroy(g);
            }
        }
        else
        {
            UI_ModalPanel.instance.show("Not enough gold!", null, new UI_ButtonContent[] { new UI_ButtonContent("Darn!", null) });
        }
    }

    private void OnPurchaseEffect()
    {
        if (onPurchaseEffect != null)
        {
            // Only effects that implement Controllable are triggered, and any other behaviour is
            // ignored.
            if(onPurchaseEffect is Controllable)
            {
                (onPurchaseEffect as Controllable).controlOn();
            }
        }
    }

    public PlayerAbility UnlockedSkill
    {
        get
        {
            // The ability is looked up fresh each time, so it follows whatever the list holds at
            // that index.
            return AbilityController.main.PlayerAbilities[skillIndex];
        }
    }
}

/*
 * A controller that acts only while the player holds the required item and uses consumeAndRemember
 * on it when used. Without the item it shows "Item required" text and spawns the optional denial
 * effect at the offset, at most once every two seconds. With no requirement defined it never
 * allows use. The requirement, state and enabled flag are saved, and load always replays the saved
 * state's animation.
 */
using UnityEngine;

public class IntObj_ItemPedestal : IntObj_Controller
{
    public ItemRequirement requiredItem;

    public FloatingTextSettings floatingText;
    private Timer floatingTextInterval = new Timer(2f);
    public GameObject denialEffect;
    public Vector3 denialEffectOffset;

    private void Awake()
    {
        // Runs in Awake, before any interaction check reads the requirement.
        requiredItem.initialize();
    }

    public override bool interactionConditions()
    {
        if (!requiredItem.exists())
        {
            return false;
        }
        if (!requiredItem.playerHasItem())
        {
            if (!floatingTextInterval.isActive())
            {
                floatingTextInterval.startTimer();
                FloatingText.createAt(transform.position, floatingText).setText("Item required");
                if (denialEffect != null)
                {
                    Instantiate(denialEffect, transform.position + denialEffectOffset, Quaternion.identity);
                }
            }
            return false;
        }
        return base.interactionConditions();
    }

    public override void OnInteract()
    {
        base.OnInteract();
        requiredItem.consumeAndRemember();
    }

    public override PackagedComponent save()
    {
        return new PackagedItemRequirable(this, enabled, currentStateNum, requiredItem);
    }

    public override bool load(PackagedComponent p)
    {
        if (!(p is PackagedItemRequirable)) { return false; }
        PackagedItemRequirable package = (PackagedItemRequirable)p;
        requiredItem = new ItemRequirement(package.itemReq);
        currentStateNum = package.state;
        playAnimation(currentStateNum);
        enabled = package.isEnabled;
        return true;
    }
}

/*
 * Adds a cooldown to an ability: tryUse runs OnStart only when the cooldown is inactive, isReady
 * is true and the base checks pass. startCooldown registers an icon in the cooldown bar, and
 * tryUse triggers Alert on that icon when use is refused during cooldown. Loading a level clears
 * the cooldown.
 */
using UnityEngine;

public class PlayerAbility_Active : PlayerAbility {
    public Timer cooldown;

    protected UI_Icon cooldownIcon;
    protected bool isReady = true;

    public override bool canUse() {
        return !cooldown.isActive() && isReady && base.canUse();
    }
    public virtual void tryUse() {
        if(cooldown.isActive() && cooldownIcon != null) {
            cooldownIcon.gameObject.GetComponent<Animator>().SetTrigger("Alert");
        }

        if(!canUse()) { return; }
        OnStart();
    }

    public void startCooldown() {
        cooldown.startTimer();
        cooldownIcon = UI_CooldownBar.main.addIcon(new UI_Icon(abilityName, icon), cooldown);
    }

    protected virtual void OnLevelWasLoaded(int level) {
        cooldown.endTimer();
        isReady = true;
    }
    
    public virtual void OnStart() { }
}

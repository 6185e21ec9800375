/*
 * Periodic damage component. initialize sets up a duration timer and a tick timer. Update applies
 * damagePerTick to the I_Vulnerable found in its parents whenever the tick timer is inactive, and
 * ends once duration has run out or when no target exists.
 */
using UnityEngine;

public class DamageOverTime : MonoBehaviour {
    public Damage fullDamage;
    public Timer duration;
    public int numberOfTicks;
    public GameObject effect;

    GameObject source;
    I_Vulnerable vulnerable;
    Damage damagePerTick;
    Timer tick;

    void Start () {
        vulnerable = GetComponentInParent<I_Vulnerable>();
    }

    public void initialize(Damage damage, float time, int numTicks, GameObject src) {
        duration = new Timer(time);
        duration.startTimer();

        // Ticks are spaced time/(numTicks-1) apart, so 3 s with 4 ticks gives 1 s; one or zero
        // ticks get an infinite interval.
        tick = numTicks > 1 ? new Timer(time/(numTicks-1)) : new Timer(float.PositiveInfinity);
        tick.initialize();

        fullDamage = new Damage(damage);
        damagePerTick = new Damage(fullDamage);
        // The total is split by tick count and rounded, so 10 damage over 4 ticks gives 2 per
        // tick.
        damagePerTick.amount = numTicks == 0 ? 0 : Mathf.RoundToInt((float)fullDamage.amount / numTicks);

        source = src;
    }

    public static int getDamagePerTick(float damage, float time, float tickTime) {
        return Mathf.RoundToInt(damage / time * tickTime);
    }
    
    void OnTick() {
        vulnerable.takeDamage(damagePerTick, source);
        tick.startTimer();
        if (!duration.isActive()) {
            end();
        }
    }

    void Update() {
        if (vulnerable == null) {
            end();
        } else {
            if (!tick.isActive()) {
                OnTick();
            }
        }
    }

    void end() {
        if (effect != null) {
            Destroy(effect);
        }
        Destroy(this);
    }
}

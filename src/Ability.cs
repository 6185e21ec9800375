/*
 * Base for abilities cast by a Character. initialize stores the owner. use checks CanUse, starts
 * the cooldown and then calls the OnUse hook. By default CanUse only requires the cooldown to be
 * inactive. Subclasses add conditions by overriding canUse and supply the effect in OnUse.
 */
using UnityEngine;

public abstract class Ability : MonoBehaviour {

	/* ========================================================================== *
	 *                                    Members                                 *
	 * ========================================================================== */

	/// <summary>The character to cast this ability.</summary>
	protected Character owner;


	/* ========================================================================== *
	 *                                    Inspector                               *
	 * ========================================================================== */
	
	/// <summary>The animation played as the owner casts.</summary>
	public string castAnimation;
	/// <summary>The cooldown for this ability.</summary>
	public Timer cooldown;
	

	/* ========================================================================== *
	 *                                  Properties                                *
	 * ========================================================================== */
	public bool CanUse { get { return canUse(); } }


	/* ========================================================================== *
	 *                                Initialize                                  *
	 * ========================================================================== */
	public void initialize(Character o) {

		// Call this before use if an OnUse override reads owner, which stays null until then.
		owner = o;
    }


	/* ========================================================================== *
	 *                               Public Functions                             *
	 * ========================================================================== */
    public void use() {

        if (!CanUse)
            return;

        // The cooldown starts before OnUse, so with the default canUse a use triggered from inside
        // OnUse is refused.
        cooldown.startTimer();
        OnUse();
	}

	/* ========================================================================== *
	 *                              Protected Functions                           *
	 * ========================================================================== */

	/* --------------------------------- Queries -------------------------------- */
	protected virtual bool canUse() {

        
		// Overrides that add conditions should keep this check, or the cooldown stops limiting
		// use.
		return !cooldown.isActive();
	}

	/* -------------------------------- Events ---------------------------------- */
	protected virtual void OnUse() {}
}

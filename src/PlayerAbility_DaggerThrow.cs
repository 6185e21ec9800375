/*
 * Aimed dagger throw. OnStart adds a LinearTargeting component to the player, and pressing attack
 * launches the dagger along the line's angle, takes away the player's weapon and starts the
 * cooldown. After returnDelay, holding the ability key while this ability is selected fills a
 * progress bar above the player. Releasing the key cancels the bar. Once the bar completes,
 * returnDagger gives the weapon back, plays the return effect, ends the cooldown when
 * resetCooldown is set, and destroys the thrown dagger.
 */
using UnityEngine;


public class PlayerAbility_DaggerThrow : PlayerAbility_TargetedMissile {

	private const string progressBarPath = "UI/UI_WorldProgressBar";

	static public PlayerAbility_DaggerThrow main;

	public SpawnedPrefab return_effect;

	public float returnTime;
	public Gradient returnProgressColor;
	public SoundEffect returnSound;

	public LinearTargetingSettings targetingOptions;
	private LinearTargeting targetingComponent;

	private UI_WorldProgressBar channelBar;
	private Missile_DaggerThrow missile;
	/// <summary>
	/// True from a launch until the dagger is returned or a level loads, and it gates both
	/// channelling and returnDagger.
	/// </summary>
	private bool mustReturn = false;

	/// <summary>
	/// Reset to true after each return, so setting it false spares the cooldown for one return
	/// only.
	/// </summary>
	public bool resetCooldown = true;

	//startup
	private Timer controlSnapTimer = new Timer(0.1f);
	private Timer returnDelay = new Timer(1f);

	Vector2 progressBarOffset = new Vector2(0f, 2.5f);
	Vector2 progressBarScale = new Vector2(1f, 1f);

  void Awake(){
    if(main == null){
      main = this;
    }
  }
	
	public override bool canUse(){
		// Only usable while holding the weapon, which a throw takes away until the dagger returns.
		if(Player._Actor.HasWeapon && !Player.main.IsPushing){
			return base.canUse();
		}else{
			return false;
    }
	}

	public override void OnStart(){
		base.OnStart();
    // False means aiming, and Update's launch branch runs only in this state until endUse sets it
    // back.
    isReady = false;
    //create a Line and Enforcemnt Points painter
    if(targetingComponent == null)
      targetingComponent = Player._GameObject.AddComponent<LinearTargeting>();
    targetingOptions.loadTo(targetingComponent);
		//set a timer to ensure control snap does not activate too quick
		controlSnapTimer.startTimer();
	}


  protected override void OnLevelWasLoaded(int level){
    base.OnLevelWasLoaded(level);
    // A new level drops any outstanding return, so no channel can start for a dagger left behind.
    mustReturn = false;
		returnDelay.endTimer();
  }

	public override GameObject launchMissile(Vector3 origin, Vector3 rotation){
		GameObject dagger = base.launchMissile(origin, rotation);

    // Kept so channelling can drive the dagger's particles and the return can destroy it.
    missile = dagger.GetComponent<Missile_DaggerThrow>();
    missile.Source = Player._GameObject;

		Player._Actor.HasWeapon = false;
		returnDelay.startTimer();
		mustReturn = true;

    return dagger;
  }

	public void returnDagger(){
		if(!mustReturn)return;

    //cancel channeling
		channelCancel();

		Player._Actor.setAnimatorTrigger("Retrieve");
		Player._Actor.HasWeapon = true;
    returnSound.Play(Player._Transform);

		mustReturn = false;
    //summon the return effect
    return_effect.spawn(Player._Position).transform.SetParent(Player._Transform);

    //end cooldown
    if(resetCooldown){
			// Ending the timer makes the throw usable again at once.
			cooldown.endTimer();
		}
    resetCooldown = true;

    //destroy the fired dagger
		if(missile != null){
			Destroy(missile.gameObject);
		}
  }

	void Update () {
		if(Player.main.IsDead || Cinematic.CinematicMode) {
      endUse();
			return;
    }

    //if snapping is false, snap the player to their selected ability
    if(!controlSnapTimer.isActive() && InputManager.AbilityUp()) {
      endUse();
    }

    //otherwise
    if(!isReady && InputManager.AttackDown()) {
      // The line angle is in radians and becomes the z Euler rotation in degrees for the spawned
      // dagger.
      launchMissile(targetingComponent.Origin, new Vector3(0f, 0f, targetingComponent.Line.getAngle()*Mathf.Rad2Deg));
      endUse();
      startCooldown();

		} else if(mustReturn && AbilityController.main.Selected == this && !returnDelay.isActive() && !Cinematic.CinematicMode && InputManager.Ability()) {
			
			channelProgress();
    } else if(Player.main.IsChanneling && mustReturn && !InputManager.Ability()) {
			channelCancel();
		}
  }

	private void channelProgress() {
    Player.main.IsChanneling = true;
    // Progress is added once per frame, so the bar fills over real holding time.
    getProgressBar().addProgressTime(Time.deltaTime);
    //create particles from dagger
		missile.shadowParticles.emissionEnabled(true);

    if(getProgressBar().isCompleted) {
      returnDagger();
    }
	}

	private void channelCancel() {

		if(channelBar != null) {
			Destroy(channelBar.gameObject);
		}

    missile.destroyParticles();

    Player.main.IsChanneling = false;

  }

  public override void endUse() {
    base.endUse();

    //remove the targeting component and revive the player main controls
    Destroy(targetingComponent);
    // Destroying the targeting component ends aiming, since its OnDestroy lets the player attack
    // again.
    isReady = true;
  }

  private UI_WorldProgressBar getProgressBar() {
    if(channelBar == null) {
      // The bar is created lazily above the player, lasts returnTime, and is reused until a cancel
      // destroys it.
      channelBar = UI_WorldProgressBar.createOn(Player._Transform, progressBarOffset, progressBarScale, returnTime, returnProgressColor);
    }
    return channelBar;
  }
}

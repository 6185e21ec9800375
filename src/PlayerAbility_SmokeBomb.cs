using UnityEngine;
/// <summary>
/// Aimed smoke bomb with the same flow as the dagger: attack fires along the line, and releasing
/// the ability button after 0.1 s cancels aiming.
/// </summary>
public class PlayerAbility_SmokeBomb : PlayerAbility_TargetedMissile {

	static public PlayerAbility_SmokeBomb main;

	public GameObject explosionEffect;
	public GameObject smokeCloud;

	public float missileSpeed;
	public float missileRotationSpeed;

	public LinearTargetingSettings targetingOptions;
	private LinearTargeting targetingComponent;

	//startup
  private Timer controlSnapTimer = new Timer(0.1f);

	void Awake () {
		if(main == null) {
			main = this;
		}	
	}

	public override void OnStart() {
		base.OnStart();
		if(targetingComponent == null)
			targetingComponent = Player._GameObject.AddComponent<LinearTargeting>();
		targetingOptions.loadTo(targetingComponent);

		//set a timer to ensure control snap does not activate too quick
		controlSnapTimer.startTimer();
		
		isReady = false;
	}


	public override GameObject launchMissile(Vector3 origin, Vector3 rotation){
		return base.launchMissile(origin, rotation);
	}

	void Update() {
		//if snapping is false, snap the player to their selected ability
		if(!controlSnapTimer.isActive() && InputManager.AbilityUp()) {
			endUse();
		}

		//otherwise
		if(!isReady && InputManager.AttackDown()) {
			// The line angle is in radians, but the missile rotation needs degrees about z.
			launchMissile(targetingComponent.Origin, new Vector3(0f, 0f, targetingComponent.Line.getAngle() * Mathf.Rad2Deg));
			endUse();
			startCooldown();

		} 
	}

	public override void endUse() {
		base.endUse();

		//remove the targeting component and revive the player main controls
		Destroy(targetingComponent);
		isReady = true;
	}
}

/*
 * An interactable that fires a missile when used, then refuses further use until a cooldown timer
 * ends. OnInteract fires, clears canUse and runs the timer as a coroutine, and Update sets canUse
 * again once the timer reports inactive. The missile spawns at weaponPoint, rotated about z by the
 * angle of the line from pivotPoint to weaponPoint.
 */
using UnityEngine;

public class Ballista_New : InteractableObject_SingleState {
    public Transform pivotPoint;
	public Transform weaponPoint;
	public Transform bedPoint;
	public SpawnedPrefab missle;

	public float cooldownTime;


	bool canUse;
	Timer cooldownTimer;
	string flipParm = "Flip";

	#region Initial
	protected override void Start () {
		base.Start();
        cooldownTimer = new Timer(cooldownTime);
        canUse = true;
    }
	#endregion
	#region Update
	void Update() {
		if(!cooldownTimer.isActive()){
			canUse = true;
		}
	}
	#endregion
	#region Triggers
	public override void OnInteract() {
		if (canUse) {
			fire();
			canUse = false;
			StartCoroutine(cooldownTimer.startTimerAsCoroutine(cooldownTime));
		}
	}
	#endregion

	public void fire(){
		Quaternion rotation = Quaternion.Euler(0, 0, Utils.lineAngle(pivotPoint.position, weaponPoint.position));
		missle.spawn(weaponPoint.position, rotation);
		playSound();
	}
#region Controllable
	public override void controlOn(){
		anim.SetTrigger(flipParm);
	}
	public override void controlOff(){}
	#endregion
}

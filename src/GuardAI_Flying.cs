/*
 * A flying guard. While controllable, it has no gravity and steers on both axes. At walk speed it
 * moves steadily. At run speed it moves in darts: a burst along a fixed direction for
 * dartDuration, then a wait for dartCooldown. While a dart runs, the physics step keeps pushing
 * the dart direction instead of running the brain. When stunned, gravity is raised so the guard
 * falls.
 */
using UnityEngine;
using AIBehaviours;

public class GuardAI_Flying : GuardAI {
    
    private const float STUN_GRAVITY = 5f;
    
    // Inspector
    public Timer dartDuration;
    public Timer dartCooldown;
    
    // Members
    AudioSource flyingAudio;
    Vector2 dartInput;
    float pathSensorDist;



    public GuardAI_Flying() { }


    protected override void Start() {

        base.Start();

        flyingAudio = GetComponentInChildren<AudioSource>();
        
        // The sensor's starting offset is kept as the distance it is held ahead of the guard.
        if (pathingSensor != null) pathSensorDist = Vector2.Distance(transform.position, pathingSensor.transform.position);
    }


    public override bool locationReached(Vector3 location, float slack = 0.125f) {

        // Both axes count, so a point above or below is not reached until within slack.
        return (Vector2.Distance(transform.position, location) <= slack);
    }

    public override void moveTowards(Vector3 location) {

    	if (IsStunned) {
    		movement(Vector2.zero);
    		return;
    	}

        Vector2 movement_dir = (location - transform.position).normalized;

        // The pathing sensor is moved ahead along the travel direction, so it probes where the
        // guard is heading.
        if (pathingSensor != null) pathingSensor.transform.position = (Vector2)transform.position + movement_dir * pathSensorDist;

    	faceDirection(location.x - transform.position.x);

    	if (HasSafePath && Speed != RunSpeed) {
    		movement(movement_dir);
            // Steady movement also restarts the dart cooldown, so a dart can only begin once the
            // cooldown has run out after the last steady or dart step.
            dartCooldown.startTimer();
    	    if (jumpingSensor != null && jumpingSensor.getValue() && CanJump) willJump = true;
        }
        else if (HasSafePath && !dartDuration.isActive() && !dartCooldown.isActive()) {
            dartDuration.startTimer();
            // The direction is fixed for the whole dart, even if the target moves.
            dartInput = movement_dir;
            movement(dartInput);
            dartCooldown.startTimer();
        }
        else {
    		movement(Vector2.zero);	// Halt while waiting for threat to leave for path unobstructed
    	}
    }

    protected override void movement(Vector2 input) {

        if (rigid_body == null) return;
        if (!controlEnabled)    input = Vector2.zero;

        var newSpeed = new Vector2(currentSpeed * input.x, currentSpeed * input.y);

        // The stealth modifier applies only to horizontal speed.
        if (isStealthed)        newSpeed.x  *= stealthSpeedMod;

        // Each axis approaches its target speed by acceleration × fixedDeltaTime per step. With
        // acceleration 10 and a step of 0.02, that is 0.2 per step.
        rigid_body.velocity = new Vector2(
            Mathf.MoveTowards(rigid_body.velocity.x, newSpeed.x, acceleration * Time.fixedDeltaTime),
            Mathf.MoveTowards(rigid_body.velocity.y, newSpeed.y, acceleration * Time.fixedDeltaTime));

        if (newSpeed.x != 0 && currentSpeed != 0) {
           
            faceDirection(newSpeed.x);

            // The walk or run animation is chosen by horizontal speed alone.
            if (Mathf.Abs(newSpeed.x) <= walkSpeed)     actor.IsWalking = true;
            else                                        actor.IsRunning = true;
        }
        else {
            actor.IsWalking = false;
        }
    }
    
    protected override void OnUpdate() {

        // A grounded guard requests a jump whenever able, which lifts it back off the ground.
        if (grounded && CanJump && IsControllable) {
            jumpNextPhysics();
        }

        base.OnUpdate();
    }
    
    protected override void OnFixedUpdate() {

        // base.OnFixedUpdate is not called, so this method repeats StateBasedAI's pathing and
        // brain steps itself.
        if (!IsDead && !IsStunned && IsControllable) {

            // Gravity is reset every step, which undoes the stun gravity once the guard recovers.
            rigid_body.gravityScale = 0;
            
            if (checkPathing && pathingSensor != null) safePath = pathingSensor.getValue();
            
            if(dartDuration.isActive() && HasSafePath) {
                movement(dartInput);
                // Restarting the cooldown during the dart makes the wait count from the dart's
                // end.
                dartCooldown.startTimer();
            }
            else {
                brain.FixedUpdate();
            }

            if (willJump) {
                // Extra conditional for if willJump is set after a FixedUpdate cycle
                // Can be combined with above conditional if normal OnFixedUpdate pattern is followed
                if (CanJump) jump(jumpForce * rigid_body.mass);
                willJump = false;
            }
        }
        else if (IsStunned) {
            rigid_body.gravityScale = STUN_GRAVITY;
        }
    }
    
    public override void death() {
        
        if (flyingAudio != null) flyingAudio.Stop();

        base.death();
    }
}

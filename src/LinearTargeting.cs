using UnityEngine;

/// <summary>
/// Straight-line aim from Origin. The end point follows the mouse or the aiming axis, is clamped to
/// the length limits, and is then cut at the first collision.
/// </summary>
public class LinearTargeting : ProjectileTargeting {
	
	//member variables
	public Limits lineLength;
	public bool rotateTargetingIcon;

	private Path2D theLine;
	private Transform endPointGraphic;

  private float keyboardAngle;

  //Properties
  public Path2D Line {
    get {
      return theLine;
    }
  }

  //Overrides/Events

  protected override void Start() {
    base.Start();

    // base.Start must run first because it decides mouseControl, which initializeLine reads.
    initializeLine();

		//create the end point graphic
		Quaternion targetRotation = (rotateTargetingIcon) ? Quaternion.Euler(0f, 0f, theLine.getAngle() * Mathf.Rad2Deg) : Quaternion.identity;
		GameObject graphic = Instantiate(targetingGraphic, theLine.endPoint, targetRotation);
    endPointGraphic = graphic.transform;

		//after the line has been initialized, initialize the targetingParticles
		initializeParticles();

	}

  private void initializeParticles(){

		float t_value = 0;
		for(int i = 0; i < particleSettings.count; i++) {
			// Spaces the particles evenly over [0,1): a count of 4 gives t = 0, 0.25, 0.5 and
			// 0.75.
			t_value = (float)i/particleSettings.count;
			createParticle(theLine.Lerp(t_value), t_value);
		}

	}

	private void initializeLine() {
		if(mouseControl) {
			theLine = new Path2D(Origin, Camera.main.ScreenToWorldPoint(Input.mousePosition));
		} else {
			theLine = new Path2D(Origin, Origin + new Vector2(lineLength.max * transform.localFacing().x, 0));
		}
    constrainEndpoint();

    // Seeds the keyboard angle so zero aiming input keeps the starting direction.
    keyboardAngle = theLine.getAngle();
  }

	protected override void Update () {
    base.Update();

    theLine.Origin = Origin;
		

		//try to isolate the targeting reticle to move with either the cursor or with a raw input axis	
    if(mouseControl) {
      theLine.endPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Fast fall is allowed only while aiming with the mouse.
			Player.main.CanFastFall = true;
    } else {
			Player.main.CanFastFall = false;
			keyboardAngle = targetKeyboardAngle();
			setLineByAngle(keyboardAngle, lineLength.max);
    }

    constrainEndpoint();
    //adjust graphic to destination
    endPointGraphic.position = theLine.endPoint;
		
		//rotate the targeting reticle to be parallel to the surface it is contacting
		if(rotateTargetingIcon)
			endPointGraphic.rotation = Quaternion.Euler(0f, 0f, theLine.getAngle(theLine.points.Length-2, theLine.points.Length-1) * Mathf.Rad2Deg);
		
    //enforcement points are painted on the line and are moved at speed, looping around when endpoints are exceeded
		moveParticles(particleSettings.speed);
  }

	private void moveParticles(float speed) {
		//move particles
		for(int i = 0; i < targetingParticles.Count; i++) {
			// Wraps past the end back to the start: t = 0.95 moving by 0.1 becomes 0.05.
			targetingParticles[i].t = (targetingParticles[i].t + speed * Time.deltaTime) % 1;
      targetingParticles[i].particle.position = theLine.Lerp(targetingParticles[i].t);
      targetingParticles[i].setColor(particleSettings.color.Evaluate(targetingParticles[i].t));
		}
	}

  //limit the line distance to the range of min to max
  private void constrainEndpoint() {

		//clamp line to limits
		float targetDist = theLine.getDist();
		// Length is clamped first, so the collision cut afterwards can still leave the line
		// shorter than min.
		if(targetDist < lineLength.min) {
			setLineByAngle(theLine.getAngle(), lineLength.min);
		} else if(targetDist > lineLength.max) {
			setLineByAngle(theLine.getAngle(), lineLength.max);
		}

    //clamp TargetingLine to environment collisions
    RaycastHit2D lineImpact = theLine.Linecast(collisionLayers.value);
    if(lineImpact.collider != null) {
      theLine.endPoint = lineImpact.point;
    }

  }

  private void setLineByAngle(float angle, float dist) {
    theLine.endPoint = new Vector2(theLine.Origin.x + Mathf.Cos(angle) * dist, theLine.Origin.y + Mathf.Sin(angle) * dist);
  }

  private float targetKeyboardAngle() {
		Vector2 aiming = InputManager.GetAiming();
		// No input keeps the last angle instead of snapping to 0.
		if(aiming == Vector2.zero) {
			return keyboardAngle;
		}
    //return angle of reticle control
    if(aiming.x < 0)
      return Mathf.PI + Mathf.Atan(aiming.y / aiming.x);
    // Atan alone only covers -90° to 90°, which is why PI is added above for leftward input. An x
    // of 0 gives Atan of plus or minus infinity, which points straight up or down.
    return Mathf.Atan(aiming.y/aiming.x);

  }

  protected override void OnDestroy() {
    base.OnDestroy();

    if(endPointGraphic != null) {
      Destroy(endPointGraphic.gameObject);
    }
    // Fast fall is restored whichever input was used.
    Player.main.CanFastFall = true;

  }

}

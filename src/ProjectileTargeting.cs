using System.Collections.Generic;
using UnityEngine;

public class ProjectileTargeting : MonoBehaviour {


	//Member
	//serialized fields
	public GameObject targetingGraphic;
	public Vector2 originOffset;
	public float keyboardSensitivity;
	public float cameraZoomAmount;
	public float cameraZoomTime;
	public LayerMask collisionLayers;
	public TargetingParticleSettings particleSettings;

  protected bool mouseControl;	//keep track of whether to use mouse to target or default controls
  protected List<TargetingParticle> targetingParticles;

  private Vector3 lastMouse;

	//Properties
	public Vector2 Origin {
		get {
			// The x offset is mirrored by facing, so the origin stays in front of the player.
			return new Vector2(transform.position.x + (originOffset.x * transform.localFacing().x), transform.position.y + originOffset.y);
		}
	}

	
	protected static float degToRad(float degrees) {
		return degrees * Mathf.Deg2Rad;
	}

	//Overrides
	protected virtual void Start() {
		//disable player targeting
		Player.main.CanAttack = false;

    //initialize
    targetingParticles = new List<TargetingParticle>(particleSettings.count);

		//set up mouse operation
		lastMouse = Input.mousePosition;
    // Holding the right mouse button when aiming starts selects mouse control. Otherwise mouse
    // control turns on once the mouse moves, and this class never turns it off.
    if(Input.GetMouseButton(1)) {
      mouseControl = true;
    }
  }

	protected virtual void Update() {
		//try to isolate the targeting reticle to move with either the cursor or with a raw input axis
		if(Input.mousePosition != lastMouse) {
			mouseControl = true;
		}
  }

  protected virtual void createParticle(Vector2 location, float t) {
    GameObject target_point_obj = Instantiate(particleSettings.particleType, location, Quaternion.identity);
    targetingParticles.Add(new TargetingParticle(target_point_obj.transform, t));
	}


  protected virtual void OnDestroy() {
    //re-enable player shooting
    Player.main.CanAttack = true;
    // The list is null if Start never ran, for example when destroyed in the same frame it was
    // added. Attack is re-enabled either way.
    if(targetingParticles != null) {
			foreach(TargetingParticle particle in targetingParticles) {
				Destroy(particle.particle.gameObject);
			}
    }
  }

  //inner classes
  protected class TargetingParticle {
    public Transform particle;
    /// <summary>
    /// Position along the line as a fraction from 0 to 1.
    /// </summary>
    public float t;

    public TargetingParticle(Transform trans) {
      particle = trans;
      t = 0f;
    }
    public TargetingParticle(Transform trans, float i) {
      particle = trans;
      t = i;
    }

		public void setColor(Color c) {
			SpriteRenderer sr = particle.GetComponent<SpriteRenderer>();
			if(sr != null) {
				sr.color = c;
			}
		}
  }


}

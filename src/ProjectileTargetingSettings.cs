/*
 * Serializable set of targeting options that loadTo copies field by field onto a
 * ProjectileTargeting component, so an ability can set up a targeting component it adds at run
 * time.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileTargetingSettings {

  //member fields
  public GameObject targetingGraphic;
  public Vector2 originOffset;
  public float keyboardSensitivity;
  public float cameraZoomAmount;
  public float cameraZoomTime;
  public LayerMask collisionLayers;
  public TargetingParticleSettings particleSettings;

	//methods
  public virtual void loadTo(ProjectileTargeting component) {
    component.targetingGraphic = targetingGraphic;
    component.originOffset = originOffset;
    component.keyboardSensitivity = keyboardSensitivity;
    component.cameraZoomAmount = cameraZoomAmount;
    component.cameraZoomTime = cameraZoomTime;
    component.collisionLayers = collisionLayers;
    component.particleSettings = particleSettings;
  }
}

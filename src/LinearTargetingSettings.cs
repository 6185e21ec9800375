/*
 * Adds line length limits and icon rotation to the shared targeting options. loadTo copies the
 * base fields, then these, and gives the component its own copy of the Limits.
 */
using UnityEngine;


[System.Serializable]
public class LinearTargetingSettings : ProjectileTargetingSettings{

  //member fields
	public Limits lineLength;
	public bool rotateTargetingIcon;

  //methods
  public void loadTo(LinearTargeting component) {
    base.loadTo(component);
    component.targetingGraphic = targetingGraphic;
    component.lineLength = new Limits(lineLength);
    component.rotateTargetingIcon = rotateTargetingIcon;
  }

}

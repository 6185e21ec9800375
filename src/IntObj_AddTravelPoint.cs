/*
 * When used, inserts each entry's transform into its platform's travel point list at the entry's
 * index, skipping entries without a platform, then removes this component so it runs once.
 */
using UnityEngine;
using System;

public class IntObj_AddTravelPoint : InteractableObject_SingleState
{
	[Serializable]
	public class ControlledPlatform
	{
		public MovingPlatform platform;
		public Transform newTravelPoint;
		public int newTravelPointIndex;
	}

	public ControlledPlatform[] controlledPlatforms;

	public override void OnInteract()
	{
		base.OnInteract();
		controlPlatforms();
		Destroy(this);
	}

	private void controlPlatforms()
	{
		foreach (ControlledPlatform c in controlledPlatforms)
		{
			if (c.platform == null) { continue; }
			c.platform.travelPoints.Insert(c.newTravelPointIndex, c.newTravelPoint);
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the controlled objects active while at least one power source remains alive.
/// </summary>
public class Nicodemus_Shield : MonoBehaviour, DMonitor
{
	public static Nicodemus_Shield main;

	// Inspector
	public List<GameObject> powerSources;

	public GameObject[] controlled;


	void Awake()
	{
		// Each Awake replaces the static handle, so the last shield to wake is the one reached
		// through main.
		main = this;
	}

	public void enableAll(bool enable)
	{
		foreach (var g in controlled)
			g.SetActive(enable);
	}

	public void addPowerSource(GameObject g)
	{
		// A source listed in the inspector also registers itself on enable; it counts once.
		if (!powerSources.Contains(g))
			powerSources.Add(g);
		enableAll(true);
	}

	public void notifyOfDeath(GameObject dying)
	{
		powerSources.Remove(dying);
		// Switches everything off once the last source dies; a later addPowerSource turns it back
		// on.
		if (powerSources.Count < 1)
			enableAll(false);
	}
}

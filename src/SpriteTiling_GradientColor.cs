using UnityEngine;

/// <summary>
/// Inherits the tiling only; Start and Update add nothing.
/// </summary>
public class SpriteTiling_GradientColor : SpriteTiling {

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
}

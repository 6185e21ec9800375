/*
 * Marks a floor object with a surface type that FloorDetector.getFloor returns.
 */
using UnityEngine;

public class FloorEffects : MonoBehaviour {
    public FloorType floorType;


    #region FloorType Support
    public enum FloorType {
        None,
        Stone,
        Wood,
        Creaky
    }
    #endregion
}

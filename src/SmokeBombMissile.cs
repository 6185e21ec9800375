/*
 * Smoke bomb missile type that adds nothing to TrajectoryMissile.
 */
using UnityEngine;

public class SmokeBombMissile : TrajectoryMissile {
}

/*
 * A serializable pair of AnimationCurves, one for x and one for y.
 */
using UnityEngine;
using System;

[Serializable]
public struct Vector2Curve
{
    public AnimationCurve x;
    public AnimationCurve y;
}

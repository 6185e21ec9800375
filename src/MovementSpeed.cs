/*
 * Serializable speed and acceleration pair, set together by the constructor.
 */
using System;

[Serializable]
public class MovementSpeed
{
    public float speed;
    public float accel;

    public MovementSpeed(float s, float a)
    {
        speed = s;
        accel = a;
    }
}

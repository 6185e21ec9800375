/*
 * Declares a pair of calls that switch control on and off.
 */
using UnityEngine;

public interface Controllable
{
    void controlOn();
    void controlOff();
}

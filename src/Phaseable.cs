/*
 * A generic contract that receives start and end values plus a float i.
 */
using UnityEngine;

public interface Phaseable<T>
{
    void phaseUpdate(T start, T end, float i);
}

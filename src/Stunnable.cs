/*
 * A contract with a stun call that takes a float time.
 */
using UnityEngine;

public interface Stunnable  {

    void stun(float time);

}

/*
 * A contract for objects told when a given GameObject dies.
 */
using UnityEngine;

public interface DMonitor
{
    void notifyOfDeath(GameObject dying);
}

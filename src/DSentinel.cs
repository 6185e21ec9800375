/*
 * A contract for objects that take a DMonitor and expose a public OnDestroy.
 */
using UnityEngine;

public interface DSentinel
{
    void setMonitor(DMonitor m);
    void OnDestroy();
}

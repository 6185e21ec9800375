/*
 * A contract to package a component's state and load it back, returning a bool.
 */
using UnityEngine;

public interface SaveableComponent
{
    PackagedComponent save();

    bool load(PackagedComponent p);
}

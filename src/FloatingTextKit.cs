/*
 * Indexes each FloatingTextSettings in the library by its defaultText, so Kit lookups by string
 * work.
 */
using UnityEngine;

public class FloatingTextKit : Kit<string, FloatingTextSettings>
{
    /// <summary>
    /// Initializes settings dictionary
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        foreach (FloatingTextSettings f in library)
            lookup.Add(f.defaultText, f);
    }
}

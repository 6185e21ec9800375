using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serialized array plus a key lookup that subclasses fill in Awake. Missing keys or indices return
/// default(V).
/// </summary>
public abstract class Kit<K, V> : MonoBehaviour
{
	[SerializeField]
	protected V[]					library;
	protected Dictionary<K, V>		lookup;
    
    /// <summary>
    /// The dictionary is created only when library is assigned. Otherwise every key lookup reports
    /// missing.
    /// </summary>
    protected virtual void Awake()
    {
        // Check if the library was also set
        if ( library != null )
            lookup = new Dictionary<K, V>();
    }

    /// <summary>
    /// Get an object from our array of V's based on a K
    /// </summary>
    public V getElement(K key)
    {
        if ( elementExists(key) )
            return lookup[key];

        return default(V);
    }
    /// <summary>
    /// Get an object from our array of V's based on a (int) index
    /// </summary>
    public V getElement(int index)
    {
        if ( elementExists(index) )
            return library[index];

        return default(V);
    }
    /// <summary>
    /// Checks whether a certain key exists
    /// </summary>
    public virtual bool elementExists(K key)
    {
        if ( lookup == null )
            return false;

        // A key mapped to null counts as missing.
        return lookup.ContainsKey(key) && lookup[key] != null;
    }
    /// <summary>
    /// Checks whether a certain index exists
    /// </summary>
    public virtual bool elementExists(int index)
    {
        // An out-of-range index or a null entry counts as missing.
        if (library == null || index < 0 || index >= library.Length)
            return false;

        return library[index] != null;
    }
}

/*
 * Static map from string IDs to integers, with a GUID generator for new IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UniqueIdRegistry {

	private static Dictionary<string, int> Mapping = new Dictionary<string, int> ();

	public static void register(string id, int val) {
		// Registering an ID that is already present is ignored, so the first value stays.
		if (!Mapping.ContainsKey (id)) {
			Mapping.Add(id, val);
		}
	}
	
	public static void deregister(string id) {
		Mapping.Remove(id);
	}
	
	public static int getInstanceId(string id) {
		int val;
		//_________________________________________________ this indicates failure with no protocolled method of handling
		Mapping.TryGetValue (id, out val);
		
		// For an unknown ID, TryGetValue leaves val at 0, so 0 is returned.
		return val;
	}

	public static string getNewUniqueId() {
		// Returns a fresh GUID in its hyphenated 36-character form.
		return System.Guid.NewGuid().ToString();
	}
	
	public static int Count {
		get { return Mapping.Count; }
	}
}

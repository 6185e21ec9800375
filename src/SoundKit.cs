using UnityEngine;

public class SoundKit : Kit<string, SoundEffect> {
	// Populate the associative array.
    protected override void Awake () {
		base.Awake();

		// Dictionary.Add throws on a duplicate name, so every SoundEffect in the library needs a
		// unique name.
		foreach (SoundEffect soundEffect in library) {
			// Store reference in associative array.
			lookup.Add(soundEffect.name, soundEffect);
		}
	}

    // Spawn and play a sound with the given name (if is in kit).
    public AudioSource PlaySound (string name) {
        return Play(name);
    }

    // Spawn and play a sound with the given name (if is in kit).
    public AudioSource Play (string soundName) {
        // Exit if doesn't exist.
        if (elementExists(soundName))
            return getElement(soundName).Play(transform);

        return null;
    }

    // Spawn and play a sound with the given index (if is in kit).
    public AudioSource Play (int index) {
        // Exit if doesn't exist.
        if (elementExists(index))
            return getElement(index).Play(transform);

        return null;
    }
}

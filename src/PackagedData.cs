/*
 * Data containers that are written into the save file. SceneData holds the saved objects of one
 * scene, and WorldData holds the level and the player spawn. GameData bundles player, world and
 * per-scene data into the single object that DataManager serializes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//_________________________________________________ ________________________________________
//_________________________________________________ SCENE
//_________________________________________________ ________________________________________
[Serializable]
public class SceneData {
	public SavedGameObject[] savedGameObjects;
	
	public SceneData() {
		// An empty array marks a scene with nothing saved; DataManager.loadScene aborts when the
		// length is 0.
		savedGameObjects = new SavedGameObject[0];
	}
	public SceneData(List<SavedGameObject> saved) {
		// Copies the list into a fixed array in the same order, for serialization.
		savedGameObjects = new SavedGameObject[saved.Count];
		for(int i = 0; i < saved.Count; i++) {
			savedGameObjects[i] = saved[i];
		}
	}
}

//_________________________________________________ ________________________________________
//_________________________________________________ WORLD
//_________________________________________________ ________________________________________
[Serializable]
public struct WorldData {
	public int level;
	public SerializableVector3 playerSpawn;

	public WorldData(int level, Vector3 playerSpawn) {
		this.level = level;
		// The Vector3 is stored through SerializableVector3, so the struct holds only plain
		// floats.
		this.playerSpawn = new SerializableVector3(playerSpawn);
	}
}

//_________________________________________________ ________________________________________
//_________________________________________________ GAME
//_________________________________________________ ________________________________________
[Serializable]
public class GameData {
	public PlayerData playerData;
	public WorldData worldData;
	/// <summary>
	/// One entry per build scene, indexed by build index.
	/// </summary>
	public SceneData[] savedSceneData;
}

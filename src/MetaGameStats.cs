/*
 * Keeps per-scene stats (death count and best clear time) in an array indexed by build index, and
 * saves them to their own file, apart from the main save. The constructor sizes the array to a
 * scene count, and the indexer reads an entry by a Scene's build index. saveToFile and
 * loadFromFile pass the whole array through BinaryFormatter, and loading is limited to the
 * SaveDataBinder type list.
 */
using System;

using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

//_________________________________________________ meta game stats do not get swapped via file system, it's a completely seperate file.
//_________________________________________________ ________________________________________
//_________________________________________________ GAME
//_________________________________________________ ________________________________________
[Serializable]
public class MetaGameStats {
	private const string FILENAME = "/meta.dat";
	
	/// <summary>
	/// One entry per scene in build order; after construction no entry is null.
	/// </summary>
	private LevelStats[] levelStats;
	
	public MetaGameStats(int sceneCount) {
		levelStats = new LevelStats[sceneCount];
		for(int i = 0; i < levelStats.Length; i++) {
			levelStats[i] = new LevelStats();
		}
	}
	
	public LevelStats this[Scene key] {
		get { return levelStats[key.buildIndex]; }
	}

	public void saveToFile() {
		//_________________________________________________ PREP
		BinaryFormatter bf = new BinaryFormatter();
		try{
			using FileStream file = File.Create(Application.persistentDataPath + FILENAME);
			
			// A fresh instance sized to the build's scene count is serialized, so the copy loop
			// needs levelStats to be no longer than that count.
			MetaGameStats data = new MetaGameStats(SceneManager.sceneCountInBuildSettings);
			
			for (int i = 0; i < levelStats.Length; i++) {
				data.levelStats[i] = levelStats[i];
			}
			
			bf.Serialize(file, data);
			file.Close();
		}
		catch (IOException e) {
			Debug.LogError(e.Message);
		}
	}
	
	public void loadFromFile() {
		//_________________________________________________ ABORT if the file doesn't exist
		if (!File.Exists(Application.persistentDataPath + FILENAME)) {
			Debug.Log("Could not load file '" + Application.persistentDataPath + FILENAME + "' because it doesn't exist.");
			return;
		}
		//_________________________________________________ PREP
		BinaryFormatter bf = new BinaryFormatter { Binder = new SaveDataBinder() };
		using FileStream file = File.Open(Application.persistentDataPath + FILENAME, FileMode.Open);
		// A zero-length file is skipped, so Deserialize is never asked to read an empty stream.
		if (file.Length > 0) {
			MetaGameStats data = (MetaGameStats)bf.Deserialize(file);
			file.Close();

			// Copies only indices present in both arrays: a file from a build with 5 scenes,
			// loaded into 8 entries, fills 0–4 and leaves 5–7 at their defaults; extra entries in
			// the file are dropped.
			for (int i = 0; i < levelStats.Length; i++) {
				if (i < data.levelStats.Length) {
					levelStats[i] = data.levelStats[i];
				}
			}
		}
		else {
			file.Close();
		}
	}
	
	public void resetDeathCount(int sceneIndex) {
		levelStats[sceneIndex].deaths = 0;
	}
	public void resetDeathCounts() {
		// Resets by build index for every scene in the build, so levelStats must hold at least
		// that many entries.
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++) {
			resetDeathCount(i);
		}
	}
	
	
	
	
	
	[Serializable]
	public class LevelStats {
		public int deaths = 0;
		/// <summary>
		/// Starts at infinity, which is larger than any finite clear time.
		/// </summary>
		public float clearTime_best = Mathf.Infinity;
	}
}

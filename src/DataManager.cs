using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that keeps scene saves in memory and reads and writes the save file. The
/// in-memory and file data are static, so any instance reaches them.
/// </summary>
public class DataManager : MonoBehaviour {
	public const string SAVED_GAME_FILENAME = "/savedgame.dat";
	public static DataManager main = null;
	
	public bool enableHotkeys;
	
	public static WorldData worldData;
	
	private static HashSet<string> defaultSceneIDs;
	private static SceneData[] savedSceneData;
	public static MetaGameStats MetaGameStats;
	
	void Awake () {
		//This is a persistent class. So, preserve it between scenes, and delete any duplicates that are created.
		if (main == null) {
			main = this;
		}
		else if (main != this) {
			GameObject.Destroy (gameObject);
			return;
		}
		GameObject.DontDestroyOnLoad (gameObject);
		//_________________________________________________ initialize savedSceneData dimensions to the total scene count
		savedSceneData = new SceneData[SceneManager.sceneCountInBuildSettings];
		for(int i = 0; i < savedSceneData.Length; i++) {
			savedSceneData[i] = new SceneData();
		}
		//_________________________________________________ reset meta game stats to default if necessary
		if (MetaGameStats == null) {
			MetaGameStats = new MetaGameStats(SceneManager.sceneCountInBuildSettings);
			MetaGameStats.loadFromFile();
		}
	}
	
	void Start () {
		// Snapshot of the IDs present when the scene began. createSceneData compares against it to
		// record objects destroyed since then.
		defaultSceneIDs = new HashSet<string>(SaveableGameObject.AllInScene.Keys);
	}
	
	void OnLevelWasLoaded(int level) {
		//_________________________________________________ in the case of more than one instance... 
		if (main != this) {
			return;
		}
		//_________________________________________________ by now, the SaveableGameObject dictionary has been filled with all of the scene's necessary elements.
		defaultSceneIDs = new HashSet<string>(SaveableGameObject.AllInScene.Keys);
	}
	
	void Update() {
		//_________________________________________________ check for hotkeys
		if (enableHotkeys) {
			//_________________________________________________ in-memory saving and loading
			if (Input.GetKeyDown(KeyCode.F1)) {
				saveScene();
			}
			else if (Input.GetKeyDown(KeyCode.F2)) {
				loadScene();
			}
			//_________________________________________________ saving and loading to file
			else if (Input.GetKeyDown(KeyCode.F3)) {
				saveGameToFile();
			}
			else if (Input.GetKeyDown(KeyCode.F4)) {
				loadGameFromFile();
			}
		}
	}
	
	private SceneData createSceneData() {
		//_________________________________________________ create list of actual SGO saved data
		List<SavedGameObject> sgoList = new List<SavedGameObject>(defaultSceneIDs.Count);
		foreach(SaveableGameObject sgo in SaveableGameObject.AllInScene.Values) {
			sgoList.Add(sgo.save());
		}
		//_________________________________________________ add dummy SGO saves for objects that no longer exist, but were present at the initialization of this scene
		foreach(string id in defaultSceneIDs) {
			if (!string.IsNullOrEmpty(id) && !sgoList.Exists(x => x.UniqueID == id)) {
				sgoList.Add(new SavedGameObject(id, true));
			}
		}
		//_________________________________________________ create sceneData from this list
		return new SceneData(sgoList);
	}
	
	//_________________________________________________ ________________________________________
	//_________________________________________________ These methods are for in-memory saving and loading
	//_________________________________________________ ________________________________________
	public void saveScene() {
		//_________________________________________________ save to memory
		savedSceneData[SceneManager.GetActiveScene().buildIndex] = createSceneData();
		Debug.Log("Saved scene " + SceneManager.GetActiveScene().buildIndex + " to memory.");
	}
	public void loadScene() {
		SceneData sceneData = savedSceneData[SceneManager.GetActiveScene().buildIndex];
		//_________________________________________________ guard clause, do nothing if the sceneData is uninitialized
		if (sceneData.savedGameObjects.Length == 0) {
			Debug.Log("loadScene aborted: No saved objects to load.");
			return;
		}
		//_________________________________________________ foreach SGO in this scene... 
		bool loaded;
		// Destroy only takes effect at frame end, so objects destroyed by load leave AllInScene
		// unchanged while this loop runs. Saved entries with no live object are ignored.
		foreach(SaveableGameObject sgo in SaveableGameObject.AllInScene.Values) {
			loaded = false;
			//_________________________________________________ see if sceneData can load it
			for (int i = 0; i < sceneData.savedGameObjects.Length; i++) {
				//_________________________________________________ if it's found a load, move on to next SGO
				if (sgo.load(sceneData.savedGameObjects[i])) {
					loaded = true;
					break;
				}
			}
			//_________________________________________________ if not, there's a load missing!!
			if (!loaded) {
				Debug.LogWarning(sgo.gameObject.name + " failed to load!");
			}
		}
	}
	//_________________________________________________ ________________________________________
	//_________________________________________________ These methods are for saving and loading to/from file
	//_________________________________________________ ________________________________________
	public void saveGameToFile() {
		//_________________________________________________ PREP
		BinaryFormatter bf = new BinaryFormatter();
		// Only IOException is caught. Any other error, such as a type that cannot be serialized,
		// reaches the caller, and then MetaGameStats is not saved either.
		try{
			using FileStream file = File.Create(Application.persistentDataPath + SAVED_GAME_FILENAME);
			
			GameData data = new GameData();
			//_________________________________________________ player data
			data.playerData.abilitiesUnlocked = AbilityController.main.saveAbilities();
			data.playerData.gold = PlayerInventory.master.Gold;
			data.playerData.inventory = new InventoryItem[PlayerInventory.master.inventory.Count];
			for (int i = 0; i < data.playerData.inventory.Length; i++) {
				data.playerData.inventory[i] = PlayerInventory.master.inventory[i];
			}
			//_________________________________________________ world data
			data.worldData = worldData;
			//_________________________________________________ new game data
			data.savedSceneData = new SceneData[savedSceneData.Length];
			for (int i = 0; i < savedSceneData.Length; i++) {
				data.savedSceneData[i] = savedSceneData[i];
			}
			//_________________________________________________ FINALIZE
			bf.Serialize(file, data);
			file.Close();
			//_________________________________________________ save metaGameStats seperately.
			MetaGameStats.saveToFile();
			Debug.Log("Saved game to file: " + Application.persistentDataPath + SAVED_GAME_FILENAME + ".");
		}
		catch (IOException e) {
			Debug.LogError(e.Message);
			UI_ModalPanel.instance.show("Could not save game, an error occured: "+e.Message);
		}
	}
	
	public bool loadGameFromFile() {
		//_________________________________________________ ABORT if the file doesn't exist
		if (!File.Exists(Application.persistentDataPath + SAVED_GAME_FILENAME)) {
			Debug.Log("Could not load file '" + Application.persistentDataPath + SAVED_GAME_FILENAME + "' because it doesn't exist.");
			return false;
		}
		//_________________________________________________ PREP
		BinaryFormatter bf = new BinaryFormatter { Binder = new SaveDataBinder() };
		using FileStream file = File.Open(Application.persistentDataPath + SAVED_GAME_FILENAME, FileMode.Open);
		// Deserializing happens before any assignment, so a file rejected by SaveDataBinder throws
		// and leaves player, world and scene state as it was.
		GameData data = (GameData)bf.Deserialize(file);
		file.Close();
		//_________________________________________________ player data
		AbilityController.main.load(data.playerData.abilitiesUnlocked);
		PlayerInventory.master.Gold = data.playerData.gold;
		PlayerInventory.master.loadInventory( data.playerData.inventory );

		//_________________________________________________ world data
		worldData = data.worldData;
		//_________________________________________________ new game data
		savedSceneData = new SceneData[data.savedSceneData.Length];
		for (int i = 0; i < savedSceneData.Length; i++) {
			savedSceneData[i] = data.savedSceneData[i];
		}
		//_________________________________________________ confirmation message
		Debug.Log("Loaded game from file: " + Application.persistentDataPath + SAVED_GAME_FILENAME + ".");
		return true;
	}
	
	//_________________________________________________ ________________________________________
	//_________________________________________________ Misc public utils.
	//_________________________________________________ ________________________________________
	
	public bool loadWorldData() {
		//_________________________________________________ ABORT if the file doesn't exist
		if (!File.Exists(Application.persistentDataPath + SAVED_GAME_FILENAME)) {
			Debug.Log("Could not load file '" + Application.persistentDataPath + SAVED_GAME_FILENAME + "' because it doesn't exist.");
			return false;
		}
		//_________________________________________________ PREP
		BinaryFormatter bf = new BinaryFormatter { Binder = new SaveDataBinder() };
		using FileStream file = File.Open(Application.persistentDataPath + SAVED_GAME_FILENAME, FileMode.Open);
		// Deserializes the whole save but applies only worldData. Player data and scene saves stay
		// as they are.
		GameData data = (GameData)bf.Deserialize(file);
		file.Close();
		//_________________________________________________ world data
		worldData = data.worldData;
		//_________________________________________________ confirmation message
		Debug.Log("Loaded worldData from file: " + Application.persistentDataPath + SAVED_GAME_FILENAME + ".");
		return true;
	}
	
	public static bool saveExists() {
		return File.Exists(Application.persistentDataPath + SAVED_GAME_FILENAME);
	}
	
	/// <summary>
	/// Returns false both when no file exists and when deletion fails. The modal panel is used only
	/// if one exists.
	/// </summary>
	public static bool deleteSaveFile() {
		if(saveExists()) {
			try {
				File.Delete(Application.persistentDataPath + SAVED_GAME_FILENAME);
				return true;
			}
			catch {
				if (UI_ModalPanel.instance != null) {
					UI_ModalPanel.instance.show("There was an error deleting the save file. The operation was aborted.");
				}
				Debug.LogError("There was an error deleting the save file. The operation was aborted.");
				return false;
			}
		}
		return false;
	}
}

//_________________________________________________ a save file may come from elsewhere, so reading one builds only the save data types the game writes, and throws for any other.
public class SaveDataBinder : SerializationBinder {
	/// <summary>
	/// Any type newly stored in the save or meta file must be listed here or derive from
	/// PackagedComponent, or loading throws.
	/// </summary>
	static readonly Type[] saveTypes = { typeof(GameData), typeof(PlayerData), typeof(WorldData), typeof(SceneData), typeof(SavedGameObject),
		typeof(SerializableTransform), typeof(SerializableVector3), typeof(SerializableQuaternion), typeof(SerializableColor),
		typeof(InventoryItem), typeof(ItemRequirement), typeof(MetaGameStats), typeof(MetaGameStats.LevelStats) };

	public override Type BindToType(string assemblyName, string typeName) {
		//_________________________________________________ only the game's own types are looked up; every PackagedComponent is a saved component
		Type type = typeof(SaveDataBinder).Assembly.GetType(typeName);
		if (type != null && (Array.IndexOf(saveTypes, type) >= 0 || typeof(PackagedComponent).IsAssignableFrom(type))) {
			return type;
		}
		throw new SerializationException("The save file holds '" + typeName + "', which is not save data.");
	}
}

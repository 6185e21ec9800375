/*
 * Turns goldValue into a set of coin prefabs, puts them ahead of the inherited spawnedItems, and
 * reports goldValue once to the current LevelManager. The coin prefabs are loaded from Resources
 * once, into a static array that all instances share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnCoins : SpawnItems {

	private const string resourcesPath = "Coins";
	
	public int goldValue;
	
	/// <summary>
	/// Both Start and OnDisable report the value; this flag stops goldValue from being counted
	/// twice.
	/// </summary>
	private bool reportedToLevelManager = false;
	
	protected static GameObject[] coinPrefabs;
	
	void Awake () {
		if (coinPrefabs == null) {
			coinPrefabs = Resources.LoadAll<GameObject>(resourcesPath);
		}
		addToPrefabs();
	}
	
	void Start() {
		if (LevelManager.current != null && !reportedToLevelManager) {
			LevelManager.current.levelGold += goldValue;
			reportedToLevelManager = true;
		}
	}
	
	void OnDisable() {
		if (LevelManager.current != null && !reportedToLevelManager) {
			LevelManager.current.levelGold += goldValue;
			reportedToLevelManager = true;
		}
	}

	private void addToPrefabs() {
		//_________________________________________________ innerArr
		GameObject[] innerArr = getCoins(goldValue);
		GameObject[] outerArr = spawnedItems;
		// The new array holds the coins first, then the earlier items.
		spawnedItems = new GameObject[ innerArr.Length + outerArr.Length ];
		innerArr.CopyTo(spawnedItems, 0);
		outerArr.CopyTo(spawnedItems, innerArr.Length);
	}
	
	public GameObject[] getCoins(int val) {
		List<Coin> coins = new List<Coin>();
		for (int i = 0; i < coinPrefabs.Length; i++) {
			WorldItem_Coin c = coinPrefabs[i].GetComponent<WorldItem_Coin>();
			if (c != null) {
				coins.Add(new Coin(coinPrefabs[i], c.value));
			}
		}
		
		// The comparer puts higher values first, so the change is made greedily from the largest
		// coin down.
		coins.Sort(new Coin_SortAscending());
		
		int remainingVal = goldValue;
		List<GameObject> pref = new List<GameObject>();
		foreach(Coin c in coins) {
			// Example with coin values 10, 5 and 1 and goldValue 27: two 10s leave 7, one 5 leaves
			// 2, and two 1s leave 0. Without a 1-value coin, the 2 would remain and be logged as
			// leaked.
			int amount = remainingVal/c.value;
			remainingVal -= amount * c.value;
			for (int i = 0; i < amount; i++) {
				pref.Add(c.prefab);
			}
		}
		if (remainingVal > 0) {
			Debug.LogWarning("Leaked coin value: "+remainingVal);
		}
		return pref.ToArray();
	}
	
	public class Coin {
		public GameObject prefab;
		public int value;
		
		public Coin(GameObject p, int v) {
			prefab = p;
			value = v;
		}
	}
	
	private class Coin_SortAscending : IComparer<Coin> {
		public int Compare(Coin x, Coin y) {
			if (x.value > y.value) {
				return -1;
			}
			else if (x.value < y.value) {
				return 1;
			}
			else {
				return 0;
			}
		}
	}
	
}

/*
 * On a death notice, waits one frame, then saves the scene and the game to file and moves the
 * player to the level spawn point.
 */
using System.Collections;
using UnityEngine;


public class SaveAndWarp : MonoBehaviour, DMonitor {

    public void notifyOfDeath(GameObject dying) {
        StartCoroutine(saveNextFrame());
    }
    IEnumerator saveNextFrame() {
        yield return null;
        DataManager.main.saveScene();
        DataManager.main.saveGameToFile();
        Player._Position = LevelManager.playerSpawnPoint;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exit door. A completed level is saved and left directly. Otherwise the player is asked before
/// leaving.
/// </summary>
public class IntObj_PortalExit : IntObj_PortalDoor
{
    private const string    PANEL_TEXT      = "Are you sure you wish to return to the Abandoned Wing? You will lose any unsaved progress.";
    private const string    BUTTON1_TXT     = "Exit without saving";
    private const string    BUTTON2_TXT     = "Cancel";

    /// <summary>
    /// Overrides the door's completion path, so leaving through here never marks the level
    /// completed.
    /// </summary>
    protected override void loadLevel()
    {
        // if the level is complete, then just save and exit
        if (LevelManager.current.LevelCompleted)
        {
            Player._Actor.HasWeapon = true;

            // Save to current state of the game
            DataManager.worldData.level = loadedLevel;
            DataManager.worldData.playerSpawn = new SerializableVector3(warpPoint);
            LevelManager.playerSpawnPoint = warpPoint;

            // write to file 
            DataManager.main.saveScene();
            DataManager.main.saveGameToFile();
            LevelManager.LoadLevel(loadedLevel);
        }
            // otherwise, exiting causes the level to reset
        else
        {
            // An incomplete level asks first, because leaving discards unsaved progress.
            UI_ModalPanel.instance.show(
                PANEL_TEXT,
                null,
                new UI_ButtonContent(BUTTON1_TXT, yes), 
                new UI_ButtonContent(BUTTON2_TXT, cancel));
        }
    }

    /// <summary>
    /// Updates the in-memory world data but never calls saveGameToFile, so nothing is written to
    /// file here.
    /// </summary>
    void yes()
    {
        Player._Actor.HasWeapon = true;

        // Save to current state of the game
        DataManager.worldData.level = loadedLevel;
        DataManager.worldData.playerSpawn = new SerializableVector3(warpPoint);
        LevelManager.playerSpawnPoint = warpPoint;

        LevelManager.LoadLevel(loadedLevel);
    }

}

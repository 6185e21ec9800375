/*
 * Once used, completes the objective named in completedObjective, then either sends the player to
 * another scene or moves them within this one. The portal coroutine freezes the player. A
 * loadedLevel that is a valid build index other than the active scene goes to loadLevel; otherwise
 * a fade to black hides the move to warpPoint. loadLevel completes the level at once, unless
 * checkObjectives is set and objectives remain, in which case a modal's buttons call completeLevel
 * or cancel. completeLevel stores warpPoint and loadedLevel in world data and saves both the scene
 * and the file before loading the level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class IntObj_PortalDoor : InteractableObject_InteractTime_SingleState
{
    private const float     FADE_TIME       = 0.5f;
    private const string    PANEL_TEXT      = "You haven't completed all of the level objectives yet. Save and complete the level anyway?";
    private const string    BUTTON1_TXT     = "Save and complete";
    private const string    BUTTON2_TXT     = "Cancel";  
    
    public      string      completedObjective;

    public      Vector2     warpPoint;
    public      bool        checkObjectives     = false;
    public      int         loadedLevel         = -1;


    public override void OnInteract()
    {
        base.OnInteract();
        this.enabled = true;

        // Complete associated obj.
        UI_Objectives.CompleteObjective(completedObjective);

        StopAllCoroutines();
        StartCoroutine(portal());
    }

    IEnumerator portal()
    {
        Player.main.freeze(true);

        // At the default of -1, or at or beyond the build scene count, the door only warps within
        // this scene.
        if ( loadedLevel > -1 && loadedLevel < SceneManager.sceneCountInBuildSettings )
        {
            // load the scene after this one
            if (loadedLevel != SceneManager.GetActiveScene().buildIndex)
            {
                loadLevel();
                // This skips the unfreeze at the end; on this path only cancel unfreezes the
                // player.
                yield break;
            }
                // if the scene is the same as this one, just warp the player
        }

        yield return UIColorOverlay.crossFade(Color.black.transparent(), Color.black, FADE_TIME);
            Player._Position = warpPoint;
        yield return UIColorOverlay.fadeTo(new Color(0, 0, 0, 0), FADE_TIME);

        Player.main.freeze(false);
    }

    protected void cancel()
    {
        Player.main.unfreeze();
        anim.SetTrigger(cancelAnimationTrigger);
    }

    protected virtual void loadLevel()
    {
        if ( !checkObjectives || UI_Objectives.Instance.AllObjectivesCompleted )
        {
            completeLevel();
        }
        else 
        {
            UI_ModalPanel.instance.show(
                PANEL_TEXT, 
                null, 
                new UI_ButtonContent(BUTTON1_TXT, completeLevel), 
                new UI_ButtonContent(BUTTON2_TXT, cancel));
        }
    }

    void completeLevel()
    {
        UI_MenuManager.Instance.closeAllMenus();
        UI_MenuManager.Instance.enabled = false;
        Player._Actor.HasWeapon = true;
        Player.main.Health = Player.main.MaxHealth;

        LevelManager.playerSpawnPoint = warpPoint;
        LevelManager.current.LevelCompleted = true;

        // Save
        DataManager.worldData.level = loadedLevel;
        DataManager.worldData.playerSpawn = new SerializableVector3(warpPoint);
        DataManager.main.saveScene();
        DataManager.main.saveGameToFile();

        // Load new scene
        LevelManager.CompleteLevel(loadedLevel);
    }
}

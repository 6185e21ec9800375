/*
 * When used, a checkpoint fully heals the player if its heal flag is set, stores its respawn
 * position as the spawn point and in world data with the current level, and saves the scene and
 * then the game to file. A static list of started checkpoints lets the one used set every other
 * checkpoint's heal flag again and fire the off trigger on it. Healing therefore happens on the
 * first use after another checkpoint was used. The enabled and heal flags are saved, and a loaded
 * checkpoint that no longer heals fires the forced-on trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntObj_CheckPoint : InteractableObject_InteractTime_SingleState, SaveableComponent
{
    public Transform respawnPoint;
    private const string LOAD_ANIMT = "ForceOn";
    private bool heals = true;

    public string offAnimation;

    public FloatingTextSettings floatingText;

    /// <summary>
    /// Filled in Start and emptied in OnDestroy; being static, it is shared by every checkpoint
    /// instance.
    /// </summary>
    private static List<IntObj_CheckPoint> allCheckPoints = new List<IntObj_CheckPoint>();

    protected override void Start()
    {
        base.Start();

        allCheckPoints.Add(this);
    }

    public override void OnInteract()
    {
        base.OnInteract();
        if (heals)
        {
            Player.main.Health = Player.main.MaxHealth;
        }
        enabled = true;
        // Cleared so that using this same checkpoint again does not heal until another checkpoint
        // is used.
        heals = false;
        othersHeal();

        LevelManager.playerSpawnPoint = respawnPoint.position;
        DataManager.worldData.level = LevelManager.Level;
        DataManager.worldData.playerSpawn = new SerializableVector3(respawnPoint.position);
		DataManager.main.saveScene();
        DataManager.main.saveGameToFile();
        createFloatingText();
    }

    private void othersHeal()
    {
        foreach (IntObj_CheckPoint c in allCheckPoints)
        {
            if (c != this)
            {
                c.heals = true;
                // The trigger name comes from this checkpoint's offAnimation, not from the other
                // checkpoint's.
                c.anim.SetTrigger(offAnimation);
            }
        }
    }

    private void createFloatingText()
    {
        FloatingText.createAt(transform.position, floatingText);
    }

    public override PackagedComponent save()
    {
        return new PackagedCheckPoint(this, enabled, heals);
    }

    public override bool load(PackagedComponent p)
    {
        if (!(p is PackagedCheckPoint)) { return false; }
        PackagedCheckPoint package = (PackagedCheckPoint)p;
        enabled = package.isEnabled;
        heals = package.heals;
        if (!heals)
        {
            anim.SetTrigger(LOAD_ANIMT);
        }

        return true;
    }

    private void OnDestroy()
    {
        allCheckPoints.Remove(this);
    }
}

[System.Serializable]
public class PackagedCheckPoint : PackagedComponent
{
    public bool isEnabled;
    public bool heals;

    public PackagedCheckPoint(SaveableComponent c, bool e, bool h)
        :base(c)
    {
        isEnabled = e;
        heals = h;
    }
}

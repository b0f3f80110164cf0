/*
 * Represents one camera screen of the level. When the camera leaves it, it resets its enemies,
 * bullet pickups and other respawnable objects. When the camera enters, it marks itself visited
 * and updates the minimap fog, the player icon and the music tags. It hears of camera moves
 * through the CameraFollow.ScreenChange event and registers with GameProgress so its visited flag
 * is saved. In the editor it gives itself the lowest free id unless lockedId is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LevelScreen : MonoBehaviour {

    public int levelId = -1;
    public List<Damager> enemies;
    public List<Bullets> bullets;
    public List<Respawnable> respawnObjects;
    public GameObject minimapCellFog;
    public bool visited;
    public MusicManager.MusicTag[] musicTags;
    public Vector3 playerIconOffset = Vector3.zero;
    public bool lockedId;

    /// <summary>
    /// Cached once in Awake, so the screen is assumed not to move afterwards.
    /// </summary>
    protected Vector2 myPos;

    void Awake()
    {
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the static event from calling
        // a destroyed screen.
        CameraFollow.ScreenChange += OnScreenChange;
        myPos = new Vector2(transform.position.x, transform.position.y);
        enemies = new List<Damager>();
        bullets = new List<Bullets>();
        respawnObjects = new List<Respawnable>();
    }

    // Use this for initialization
    void Start ()
    {
        GameProgress.Instance.RegisterLevelScreen(this);
    }

    public void RegisterEnemy(Damager enemy)
    {
        if (!enemies.Contains(enemy))
        {
            enemies.Add(enemy);
        }
    }

    public void RegisterBulletsCollectible(Bullets bulletsCollectible)
    {
        if(!bullets.Contains(bulletsCollectible))
        {
            bullets.Add(bulletsCollectible);
        }
    }

    public void RegisterRespawnable(Respawnable respawnableObj)
    {
        if (!respawnObjects.Contains(respawnableObj))
        {
            respawnObjects.Add(respawnableObj);
        }
    }

    protected void OnScreenChange(Vector2 oldPos, Vector2 newPos)
    {
        // A squared distance under 0.1 means the positions lie within about 0.32 units. Leave runs
        // before enter, so a screen that is both old and new resets first.
        if((myPos - oldPos).SqrMagnitude() < 0.1f)
        {
            OnLeaveScreen(oldPos);
        }
        if((myPos - newPos).SqrMagnitude() < 0.1f)
        {
            OnEnterScreen();
        }
    }

    void OnEnterScreen()
    {
        visited = true; // update so it saves
        GameProgress.Instance.VisitLevelScreen(this, false); // no need to save to disk

        if(minimapCellFog != null)
        {
            minimapCellFog.SetActive(false);
        }

        foreach (Respawnable respawnObj in respawnObjects)
        {
            respawnObj.OnLevelScreenEnter();
        }

        if (minimapCellFog != null)
        {
            // The icon sits on this screen's minimap cell, shifted by playerIconOffset.
            GUIManager.Instance.playerIcon.rectTransform.position = minimapCellFog.GetComponent<UnityEngine.UI.Image>().rectTransform.position + playerIconOffset;
        }

        MusicManager.Instance.currentTags = musicTags;
    }

    void OnLeaveScreen(Vector2 oldPos)
    {
        // Respawn all enemies
        foreach(Damager enemy in enemies)
        {
            enemy.Respawn();
        }

        // Respawn missing bullets collectibles
        foreach(Bullets bullets in bullets)
        {
            bullets.Respawn();
        }

        // Call logic
        foreach(Respawnable respawnObj in respawnObjects)
        {
            respawnObj.OnLevelScreenExit();
        }
    }

    void OnDestroy()
    {
        CameraFollow.ScreenChange -= OnScreenChange;
    }

    void OnValidate()
    {
        GenerateId();
    }

    void Reset()
    {
        GenerateId();
    }

    private void GenerateId()
    {
        if (lockedId)
        {
            return;
        }

        // Clearing to -1 first stops this screen's own old id from blocking itself; with ids 0, 1
        // and 3 taken by others, it gets 2.
        levelId = -1;
        LevelScreen[] levels = FindObjectsOfType<LevelScreen>();
        int i = 0;
        while (levelId == -1)
        {
            bool foundMatching = false;
            foreach (LevelScreen level in levels)
            {
                if (i == level.levelId)
                {
                    foundMatching = true;
                    break;
                }
            }
            if (!foundMatching)
            {
                levelId = i;
                break;
            }
            i++;
        }
    }

    public void Save(BinaryWriter writer)
    {
        // The id comes first because GameProgress reads it to find the screen before calling Load.
        writer.Write(levelId);
        writer.Write(visited);
    }

    public void Load(BinaryReader reader)
    {
        // The id was already read by GameProgress.LoadProgress, so only the flag remains.
        visited = reader.ReadBoolean();
        if (visited)
        {
            if (minimapCellFog != null)
            {
                minimapCellFog.SetActive(false);
            }
            GameProgress.Instance.VisitLevelScreen(this, false); // no need to save to disk
        }
    }
}

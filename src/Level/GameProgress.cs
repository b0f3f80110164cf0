/*
 * Tracks collectible totals and counts and keeps the level's state in a binary progress file.
 * Level objects register themselves into per-type lists. Registration raises the coin and gem
 * totals that the GUI counters show. The Collect and Break methods mark an object and, when their
 * save flag is set, usually rewrite the whole file. Saving writes each list as a count followed by
 * each object's own record, then the bullet count and the player's respawn x and y. Loading reads
 * that same order and matches records to registered objects by id.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class GameProgress : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until a GameProgress has woken, and a later instance replaces an
    /// earlier one.
    /// </summary>
    static GameProgress instance = null;
    public static GameProgress Instance { get { return instance; } }

    /// <summary>
    /// Always 0 to 3, because the int overload of Random.Range excludes its upper bound; it is
    /// stored in PlayerPrefs and only rolled again when none is stored or by ResetProgress.
    /// </summary>
    public static int randomizeSeed;

    /// <summary>
    /// These totals are reset in Awake and raised only by the Register methods; they form the
    /// right-hand number of the coin and gem counters.
    /// </summary>
    public int totalCoins;
    public int totalGems;
    protected int coinsCollected;
    /// <summary>
    /// Assigning through this property, rather than the field, also refreshes the counter text; the
    /// Gems and Bullets properties below follow the same rule.
    /// </summary>
    public int CoinsCollected
    {
        get { return coinsCollected; }
        set
        {
            coinsCollected = value;
            UpdateCoinsCounter();
        }
    }
    /// <summary>
    /// This value is only shown as the right side of the bullets counter.
    /// </summary>
    public int bulletClip = 2;
    protected int bullets = 5;
    public int Bullets
    {
        get { return bullets; }
        set
        {
            bullets = value;
            UpdateBulletsCounter();
        }
    }
    protected int gemsCollected;
    public int Gems
    {
        get { return gemsCollected; }
        set
        {
            gemsCollected = value;
            UpdateGemsCounter();
        }
    }

    public Player player;

    protected List<Coin> coins;
    protected List<Chest> chests;
    protected List<Pot> pots;
    protected List<Destructible> breakables;
    protected List<PressurePlate> plates;
    protected List<LevelScreen> levels;


    void Awake()
    {
        instance = this;

        coins = new List<Coin>();
        chests = new List<Chest>();
        pots = new List<Pot>();
        breakables = new List<Destructible>();
        plates = new List<PressurePlate>();
        levels = new List<LevelScreen>();

        // The random default is used only when no seed is stored yet.
        randomizeSeed = PlayerPrefs.GetInt("RandomizeSeed", Random.Range(0, 4));

        totalCoins = 0;
        totalGems = 0;
    }

    IEnumerator Start() // Start is called before the first frame update
    {
        yield return null; // wait a frame before loading in progress so every component
        yield return null; // has already had setup called
        // Writing the seed back makes a freshly rolled seed persist for the next run.
        PlayerPrefs.SetInt("RandomizeSeed", randomizeSeed);
        LoadProgress();
    }

    protected void UpdateCoinsCounter()
    {
        // For example, 3 collected of 10 registered shows "3/10".
        GUIManager.Instance.coinsCounter.text = string.Empty + coinsCollected + "/" + totalCoins;
    }

    protected void UpdateGemsCounter()
    {
        GUIManager.Instance.gemsCounter.text = string.Empty + gemsCollected + "/" + totalGems;
    }

    protected void UpdateBulletsCounter()
    {
        GUIManager.Instance.bulletsCounter.text = string.Empty + bullets + "/" + bulletClip;
    }

    public void CollectCoin(Coin coin, bool save = true)
    {
        // Incrementing through the property updates the counter; a null coin still raises the
        // count, only the flag is skipped.
        CoinsCollected++;
        if (coin != null)
        {
            coin.collected = true;
        }
        if (save)
        {
            SaveProgress();
        }
    }

    public void CollectGem(Gem gem, bool save = true)
    {
        Gems++;
        if (save)
        {
            SaveProgress();
        }
    }

    public void CollectChest(Chest chest, bool save = true)
    {
        chest.collected = true;
    }

    public void CollectPot(Pot pot, bool save = true)
    {
        pot.collected = true;
        // A pot that holds a coin is marked here but does not trigger a save.
        if (save && !pot.holdsCoin)
        {
            SaveProgress();
        }
    }

    public void BreakDestructible(Destructible breakable, bool save = true)
    {
        breakable.isBroken = true;
        if (save)
        {
            SaveProgress();
        }
    }

    public void ActivatePressurePlate(PressurePlate plate, bool save = true)
    {
        if (save)
        {
            SaveProgress();
        }
    }

    public void VisitLevelScreen(LevelScreen level, bool save = true)
    {
        if (save)
        {
            SaveProgress();
        }
    }

    public void RegisterCoin(Coin coin)
    {
        // A coin with id -1 is neither listed nor counted, so it is never saved or loaded.
        if(coin.coinId != -1 && !coins.Contains(coin))
        {
            coins.Add(coin);
            totalCoins++;
            UpdateCoinsCounter();
        }
    }

    public void RegisterChest(Chest chest)
    {
        if (!chests.Contains(chest))
        {
            chests.Add(chest);
            // Each chest adds to exactly one total: the gem total if it holds a gem, otherwise the
            // coin total.
            if (chest.holdsGem)
            {
                totalGems++;
                UpdateGemsCounter();
            }
            else
            {
                totalCoins++;
                UpdateCoinsCounter();
            }
        }
    }

    public void RegisterPot(Pot pot)
    {
        // Contains guards against a second registration, which would count the same pot's coin
        // twice.
        if (!pots.Contains(pot))
        {
            pots.Add(pot);

            if (pot.holdsCoin)
            {
                totalCoins++;
                UpdateCoinsCounter();
            }
        }
    }

    public void RegisterDestructible(Destructible breakable)
    {
        if (!breakables.Contains(breakable))
        {
            breakables.Add(breakable);
        }
    }

    public void RegisterPressurePlate(PressurePlate plate)
    {
        if (!plates.Contains(plate))
        {
            plates.Add(plate);
        }
    }

    public void RegisterLevelScreen(LevelScreen level)
    {
        if (!levels.Contains(level))
        {
            levels.Add(level);
        }
    }

    public void SaveProgress()
    {
        // This is the same path that LoadProgress and ResetProgress use.
        FileStream io = File.OpenWrite(Application.persistentDataPath + "/progress.dat");
        BinaryWriter writer = new BinaryWriter(io);

        // The sections must stay in this order, because LoadProgress reads them back in sequence
        // with no markers between them.
        writer.Write(coins.Count); // write amount of coins
        foreach (Coin coin in coins)
        {
            coin.Save(writer);
        }

        writer.Write(chests.Count);
        foreach (Chest chest in chests)
        {
            chest.Save(writer);
        }

        writer.Write(pots.Count);
        foreach (Pot pot in pots)
        {
            pot.Save(writer);
        }

        writer.Write(breakables.Count);
        foreach (Destructible breakable in breakables)
        {
            breakable.Save(writer);
        }

        writer.Write(plates.Count);
        foreach (PressurePlate plate in plates)
        {
            plate.Save(writer);
        }

        writer.Write(levels.Count);
        foreach (LevelScreen level in levels)
        {
            level.Save(writer);
        }

        writer.Write(bullets);

        // Only x and y are stored; LoadProgress rebuilds the point with z set to 0.
        writer.Write(player.respawnPoint.x);
        writer.Write(player.respawnPoint.y);
        writer.Close();

        io.Close();
    }

    public void LoadProgress()
    {
        if (File.Exists(Application.persistentDataPath + "/progress.dat"))
        {
            FileStream io = File.OpenRead(Application.persistentDataPath + "/progress.dat");
            using BinaryReader reader = new BinaryReader(io);

            // Each record begins with an int id read here, and the matching object's Load reads
            // the rest of the record.
            int count = reader.ReadInt32();
            bool exists = false;
            int readId;
            for (int i = 0; i < count; i++)
            {
                readId = reader.ReadInt32();
                exists = false;
                // A linear search by id, so the order of objects in the file and in the list does
                // not need to match.
                foreach (Coin coin in coins)
                {
                    if (coin.coinId == readId)
                    {
                        exists = true;
                        coin.Load(reader);
                        break;
                    }
                }
                // For an unknown id, reading one boolean skips the record body this path expects,
                // so the next id stays aligned.
                if (!exists)
                {
                    Debug.LogWarning("PROGRESS LOAD: Read inexistent coin id: " + readId);
                    reader.ReadBoolean();
                }
            }

            // If the file ends after a section, loading stops here, and later sections, the bullet
            // count and the respawn point keep their current values; the same check follows every
            // section.
            if (io.Position == io.Length)
            {
                return;
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                readId = reader.ReadInt32();
                exists = false;
                foreach (Chest chest in chests)
                {
                    if (chest.chestId == readId)
                    {
                        exists = true;
                        chest.Load(reader);
                        break;
                    }
                }
                if (!exists)
                {
                    Debug.LogWarning("PROGRESS LOAD: Read inexistent chest id: " + readId);
                    reader.ReadBoolean();
                }
            }

            if (io.Position == io.Length)
            {
                return;
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                readId = reader.ReadInt32();
                exists = false;
                foreach (Pot pot in pots)
                {
                    if (pot.potId == readId)
                    {
                        exists = true;
                        pot.Load(reader);
                        break;
                    }
                }
                if (!exists)
                {
                    Debug.LogWarning("PROGRESS LOAD: Read inexistent pot id: " + readId);
                    reader.ReadBoolean();
                }
            }

            if (io.Position == io.Length)
            {
                return;
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                readId = reader.ReadInt32();
                exists = false;
                foreach (Destructible breakable in breakables)
                {
                    if (breakable.destructibleId == readId)
                    {
                        exists = true;
                        breakable.Load(reader);
                        break;
                    }
                }
                if (!exists)
                {
                    Debug.LogWarning("PROGRESS LOAD: Read inexistent destructible id: " + readId);
                    reader.ReadBoolean();
                }
            }

            if (io.Position == io.Length)
            {
                return;
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                readId = reader.ReadInt32();
                exists = false;
                foreach (PressurePlate plate in plates)
                {
                    if (plate.plateId == readId)
                    {
                        exists = true;
                        plate.Load(reader);
                        break;
                    }
                }
                if (!exists)
                {
                    Debug.LogWarning("PROGRESS LOAD: Read inexistent pressure plate id: " + readId);
                    reader.ReadBoolean();
                }
            }

            if (io.Position == io.Length)
            {
                return;
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                readId = reader.ReadInt32();
                exists = false;
                foreach (LevelScreen level in levels)
                {
                    if (level.levelId == readId)
                    {
                        exists = true;
                        level.Load(reader);
                        break;
                    }
                }
                if (!exists)
                {
                    Debug.LogWarning("PROGRESS LOAD: Read inexistent level screen id: " + readId);
                    reader.ReadBoolean();
                }
            }

            if (io.Position == io.Length)
            {
                return;
            }

            // Assigning through the property also refreshes the bullets counter.
            Bullets = reader.ReadInt32();

            Vector3 respawnPoint = Vector3.zero;
            respawnPoint.x = reader.ReadSingle();
            respawnPoint.y = reader.ReadSingle();

            // The player is moved to the loaded point at once, not just given it for the next
            // death.
            player.SetRespawnPoint(respawnPoint);
            player.Respawn();

            reader.Close();

            io.Close();
        }
    }

    /// <summary>
    /// Only the file and the seed change; objects already flagged as collected in memory keep their
    /// flags.
    /// </summary>
    public void ResetProgress()
    {
        if (File.Exists(Application.persistentDataPath + "/progress.dat"))
        {
            File.Delete(Application.persistentDataPath + "/progress.dat");
        }
        randomizeSeed = Random.Range(0, 4);
        PlayerPrefs.SetInt("RandomizeSeed", randomizeSeed);
        PlatformSelection.SaveSettings();
    }
}

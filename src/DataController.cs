/*
 * Keeps one persistent DataController that loads the world, gacha and character tables from a JSON
 * file in streaming assets and then overlays each level's saved progress read from PlayerPrefs.
 * Awake seeds default settings, loads the JSON, merges player progress and reads settings in that
 * order, because merging walks the arrays the JSON fills. Every save method writes PlayerPrefs
 * keys and then reruns LoadPlayerData or LoadPlayerSettings, so the in-memory copies match what
 * was stored. Store purchase events either unlock every locked world or one gacha entry. Scores
 * come from calc_Score and are stored only when they beat the saved best.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using UnityEngine.Purchasing;

/// <summary>
/// The Data Controller loads the JSON files for stage and character / level data, only once.
/// It manages level progress by saving and loading progress from PlayerPreferences, 
/// simple but effective system using key/value pairs.
/// It is important to note that this is not an optimal way to save data,
/// especially for a mobile platform.
/// </summary>

public class DataController : MonoBehaviour
{
    #region World Data
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static DataController Instance;
    public string gameDataFileName = "gamedata.json";
    /// <summary>
    /// Overwritten by every LoadLevelPlayerPrefs call, so after a reload it refers to the last
    /// level read.
    /// </summary>
    public PlayerData playerinfo;
    public PlayerSettings playerSettings;
    public WorldData[] worldData;
    public LevelData[] gotchaData;
    public CharacterStateData[] characterStateData;

    #endregion

    #region Initialization Functions
    void Awake()
    {
        if (Instance)
            DestroyImmediate(gameObject);
        else
        {
            // The instance must be set before loading so that other objects' Start methods can
            // reach it.
            Instance = this;
            // Defaults must be written before LoadPlayerSettings, whose fallbacks for missing
            // flags are off.
            CreateDeafultPlayerSettings();
            LoadGameData();
            LoadPlayerData();
            LoadPlayerSettings();
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        #region payment
        // Subscribed in Start rather than Awake, so the store manager's instance must exist by
        // then.
        IAPButtonStoreManager.Instance.OnPurchaseCompleted += HandlePurchaseDataSave;

        #endregion

        // Assumes the JSON holds at least one world with one level; finishing that level turns the
        // tutorial off.
        if (worldData[0].levels[0].playerData.completed)
        {
            TutorialController.Instance.tutorialEnabled = false;
        }
    }

    /// <summary>
    /// A bundle purchase unlocks all locked worlds; any other purchase unlocks the gacha entry with
    /// the event's level_id.
    /// </summary>
    public void HandlePurchaseDataSave(object sender, RenveRioPurchaseEventArgs e)
    {
        if (e.bundle)
        {
            Debug.Log("HandlePurchaseDataSave: Buying bundle!");
            PurchaseBundle();
        }
        else
        {
            Debug.Log("HandlePurchaseDataSave: " + e.level_id);
            SavePlayerGotchaUnlocks(e.level_id);
        }

    }

    void LoadGameData()
    {
        string json_address = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the streaming assets sit inside the package, so File cannot read them
            // directly and the file is fetched with WWW and copied to persistent storage first.
            string fromstreamingassets = System.IO.Path.Combine(Application.streamingAssetsPath, gameDataFileName);

            WWW reader = new WWW(fromstreamingassets);
            // The empty loop blocks until the read finishes, so the data exists before
            // LoadPlayerData walks it.
            while (!reader.isDone) { }

            string destination = Application.persistentDataPath + "/db";

            System.IO.File.WriteAllBytes(destination, reader.bytes);
            json_address = destination;
        }
        else
        {
            json_address = System.IO.Path.Combine(Application.streamingAssetsPath, gameDataFileName);
        }

        
        // If the file is missing, the three arrays keep their serialized values and only an error
        // is logged.
        if (File.Exists(json_address))
        {
            string json = File.ReadAllText(json_address);
            GameData loadedData = JsonUtility.FromJson<GameData>(json);

            worldData = loadedData.worldData;
            gotchaData = loadedData.gotchaData;
            characterStateData = loadedData.characterStateData;
        }
        else
        {
            Debug.LogError("Cannot load game data!");
        }
    }

    void LoadPlayerData()
    {
        foreach (WorldData world in worldData)
        {
            // A world's unlocked flag only moves from false to the saved value; a world unlocked
            // in the JSON stays unlocked.
            if (!world.unlocked)
                world.unlocked = LoadUnlockedWorldPlayPrefs(world.world_id);

            foreach (LevelData level in world.levels)
            {
                // Each level gets a fresh PlayerData; unlocked is read from prefs only when the
                // JSON leaves the level locked.
                level.playerData = LoadLevelPlayerPrefs(level, world.world_id, level.unlocked);
            }

            // All returns true for an empty list, so a world with no levels counts as completed.
            world.completed = world.levels.All(r => r.playerData.completed);
        }

        foreach (LevelData level in gotchaData)
        {
            // Only gacha entries locked in the JSON are refreshed, always with the world-less key
            // prefix.
            if (!level.unlocked)
            {
                level.playerData = LoadLevelPlayerPrefs(level, 0, level.unlocked);
            }
        }
    }

    public void CreateDeafultPlayerSettings()
    {
        // The flag is absent only on first launch, so the GetInt fallback of 1 makes newPlayer
        // true there, the three defaults are switched on, and the flag is set to 0 so this never
        // repeats.
        if(!PlayerPrefs.HasKey("playersettings_newPlayer"))
        {
            var newPlayer = (PlayerPrefs.GetInt("playersettings_newPlayer", 1) == 1) ? true : false ;

            if(newPlayer)
            {
                PlayerPrefs.SetInt("playersettings_showhints", 1);
                PlayerPrefs.SetInt("playersettings_sfxEnabled", 1);
                PlayerPrefs.SetInt("playersettings_bgmEnabled", 1);
                PlayerPrefs.SetInt("playersettings_newPlayer", 0);
            }

        }
    }

    public void LoadPlayerSettings()
    {
        // Missing flags read as off; gameOpenedAt falls back to the current time when no
        // last-opened string is stored.
        PlayerSettings settings = new PlayerSettings()
        {
            showhints = (PlayerPrefs.GetInt("playersettings_showhints", 0) == 1) ? true : false,
            sfxEnabled = (PlayerPrefs.GetInt("playersettings_sfxEnabled", 0) == 1) ? true : false,
            bgmEnabled = (PlayerPrefs.GetInt("playersettings_bgmEnabled", 0) == 1) ? true : false,
            newPlayer = (PlayerPrefs.GetInt("playersettings_newPlayer", 1) == 1) ? true : false,
            gameOpenedAt = DateTime.Parse(PlayerPrefs.GetString("playersettings_lastopened", System.DateTime.Now.ToString()))

        };

        playerSettings = settings;

    }

    public void SaveBGMPlayerSettings(int setting)
    {
        // Any value other than 1, for example 2, stores the setting as off; the same holds for the
        // SFX and hints setters.
        if(setting == 1)
        {
            PlayerPrefs.SetInt("playersettings_bgmEnabled", 1);
        }
        else
        {
            PlayerPrefs.SetInt("playersettings_bgmEnabled", 0);
        }


        LoadPlayerSettings();
    }

    public bool CustomDifficultyUnlocked() {
        // With no key stored, GetInt returns 0, so custom difficulty starts locked.
        return PlayerPrefs.GetInt("custom_difficulty_unlocked") != 0;
    }

    public void SaveSFXPlayerSettings(int setting)
    {
        if(setting == 1)
        {
            PlayerPrefs.SetInt("playersettings_sfxEnabled", 1);
        }
        else
        {
            PlayerPrefs.SetInt("playersettings_sfxEnabled", 0);
        }


        LoadPlayerSettings();
    }

    public void SaveHintsPlayerSettings(int setting)
    {

        if(setting == 1)
        {
            PlayerPrefs.SetInt("playersettings_showhints", 1);
        }
        else
        {
            PlayerPrefs.SetInt("playersettings_showhints", 0);
        }

        LoadPlayerSettings();
    }

    public void PurchaseBundle()
    {
        // Writes the same world key that LoadUnlockedWorldPlayPrefs reads, so the reload that
        // follows marks these worlds unlocked in memory.
        worldData.Where(r => !r.unlocked).ToList().ForEach(r =>{
            PlayerPrefs.SetInt("world_" + r.world_id.ToString() + "_unlocked", 1);
        });


        LoadPlayerData();


        OneSignal.SendTag("purchased_bundle", "true");
    }
    #endregion

    #region Public functions

    #region SAVE AND LOAD FROM PLAYER PREFS
    /// <summary>
    /// Keys are the lower-cased game type, the world id when it is not 0, and the level id, e.g.
    /// world 2, level 5 gives the prefix "&lt;type&gt;_2_5_"; SavePlayerProgress builds the same
    /// prefix.
    /// </summary>
    public PlayerData LoadLevelPlayerPrefs(LevelData level, int world = 0, bool level_unlocked = false)
    {
        playerinfo = new PlayerData();

        string keyPrefix = string.Empty;

        if(world == 0)
            keyPrefix = level.gameType.ToString().ToLower() + "_" + level.level_id.ToString() + "_";
        else            
            keyPrefix = level.gameType.ToString().ToLower() + "_" + world.ToString() + "_" + level.level_id.ToString() + "_";

        playerinfo.highest_score = PlayerPrefs.GetInt(keyPrefix + "highest_score", 0);
        playerinfo.moves_taken = PlayerPrefs.GetInt(keyPrefix + "moves_taken", 0);
        playerinfo.time_taken = PlayerPrefs.GetFloat(keyPrefix + "time_taken", 0);
        playerinfo.completed = (PlayerPrefs.GetInt(keyPrefix + "completed", 0) == 1) ? true : false;
        playerinfo.showhints = (PlayerPrefs.GetInt(keyPrefix + "showhints", 0) == 1) ? true : false;

        if (!level_unlocked) {
            // When the level is already unlocked, unlocked is left at PlayerData's default.
            playerinfo.unlocked = (PlayerPrefs.GetInt(keyPrefix + "unlocked", 0) == 1) ? true : false;
        }

        return playerinfo;
    }

    public bool LoadUnlockedWorldPlayPrefs(int worldnumber)
    {
        return (PlayerPrefs.GetInt("world_" + worldnumber.ToString() + "_unlocked", 0) == 1) ? true : false;
    }

    public bool LoadUnlockedLevelPlayPrefs(int levelnumber)
    {
        return (PlayerPrefs.GetInt("level_" + levelnumber.ToString() + "_unlocked", 0) == 1) ? true : false;
    }

    public void SaveWorldUnlocksPlayerPrefs(int worldnumber)
    {
        // Reloads so the world's unlocked flag updates at once.
        PlayerPrefs.SetInt("world_" + worldnumber.ToString() + "_unlocked", 1);
        LoadPlayerData();
    }

    public void SavePlayerGotchaUnlocks(int level)
    {
        PlayerPrefs.SetInt("gacha_" + level.ToString() + "_unlocked", 1);
        Debug.Log("gacha_" + level.ToString() + "_unlocked");
        LoadPlayerData();
    }

    public int calc_Score(int currentMoves, float currentTime, int shuffle_num, bool hint)
    {

        //Determine score if task has been completed
        if (currentMoves == 0 || currentTime == 0)
        {
            // An unfinished attempt with zero moves or zero time scores nothing.
            return 0;
        }
        else
        {
            if (shuffle_num > 100)
            {
                // Capping at 100 limits how much a long shuffle can raise the score.
                shuffle_num = 100;
            }

            float mult = 1f;

            if(hint)
            {
                mult = 1;
            }   
            else
            {
                mult = 1.2f;
            }

            float timeMult = 1f;

            // Taking more than 20 time units per move cuts the score by ten percent.
            if(currentTime > currentMoves * 20f)
            {
                timeMult = 0.9f;
            }

            // Example: 50 moves, shuffle 100, no hint, time 500: k = 0.5, p is about 0.8291, A is
            // about 270150, and 1.2 times that floors to about 324180; a shuffle of 0 makes k
            // infinite, p zero and the score 0.
            float k = (float)currentMoves / shuffle_num;
            float m = (325835.78f);
            float p = Mathf.Pow(0.6874f, k); 

            float A = m * p;
            int score = Mathf.FloorToInt(A * timeMult * mult);

            return score;
        }
    }
    

    //Checks if the newly generated score is higher than the previous one
    public bool CheckNewPlayerScore(PlayerData newPlayerData, LevelData level, int world_id = 0) 
    {
        // Reloading first makes level.playerData hold the stored best, provided level is one of
        // the loaded array entries.
        LoadPlayerData();
        // Strictly greater, so an equal score is neither saved nor reported as new.
        if (newPlayerData.highest_score > level.playerData.highest_score)
        {
            SavePlayerProgress(newPlayerData, level, newPlayerData.showhints, world_id);
            return true;
        }
        return false;
    }
    
    private void SavePlayerProgress(PlayerData playerData, LevelData level, bool hints, int world = 0)
    {
        int hintsint = (hints == true) ? 1 : 0;
        Debug.Log("Hints is: " + hints + ", settings intHints to " + hintsint);

        string keyPrefix = string.Empty;

        if(world == 0)
            keyPrefix = level.gameType.ToString().ToLower() + "_" + level.level_id.ToString() + "_";
        else            
            keyPrefix = level.gameType.ToString().ToLower() + "_" + world.ToString() + "_" + level.level_id.ToString() + "_";

        PlayerPrefs.SetInt(keyPrefix + "highest_score", playerData.highest_score);
        PlayerPrefs.SetInt(keyPrefix + "moves_taken", playerData.moves_taken);
        // Saving any result also marks the level unlocked.
        PlayerPrefs.SetInt(keyPrefix + "unlocked",1);
        PlayerPrefs.SetFloat(keyPrefix + "time_taken", playerData.time_taken);
        PlayerPrefs.SetInt(keyPrefix + "completed", playerData.completed ? 1 : 0);
        PlayerPrefs.SetInt(keyPrefix + "showhints", hintsint);
        
        // Checked before the reload below, so the timer is stamped when world 1, level 4 is saved
        // while its cached data still shows it unfinished.
        if(world == 1 && level.level_id == 4 && !level.playerData.completed) {
            // The round-trip "O" format keeps the full timestamp for later parsing.
            PlayerPrefs.SetString("free_spin_timer", System.DateTime.Now.ToString("O"));
        }

        LoadPlayerData();
    }
    #endregion
    #endregion

    public void ClearPlayerData(){
        // Removes settings and the new-player flag too, so defaults are written again the next
        // time CreateDeafultPlayerSettings runs; in-memory data stays until it is reloaded.
        PlayerPrefs.DeleteAll();
    }
}

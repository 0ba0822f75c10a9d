/*
 * Plain serializable containers for game content, progress and settings, with no behaviour of
 * their own. GameData gathers the worlds, a separate gotchaData array of levels and per-character
 * greeting state. Each WorldData owns its levels and a StoryData, and each LevelData carries its
 * own PlayerData record.
 */
using System;
using TexturePacker_Loader;


[System.Serializable]
public class GameData
{
    public WorldData[] worldData;
    public LevelData[] gotchaData;
    public CharacterStateData[] characterStateData;

}

[Serializable]
public class CharacterStateData
{
    public DateTime greetedAt;
    public int lastGreeting;

    public UnityEngine.GameObject character;
    [UnityEngine.HeaderAttribute("Character Audio")]
    public UnityEngine.AudioClip[] goodMorning;
    public UnityEngine.AudioClip[] goodAfternoon;
    public UnityEngine.AudioClip[] goodEvening;

    public UnityEngine.AudioClip[] welcomeBack;
}



[Serializable]
public class WorldData
{
    public int world_id;
    public string world_name;
    public string world_desc;
    public string world_image;
    public bool unlocked;
    public LevelData[] levels;
    public StoryData storyData;
    public bool completed;
}

[Serializable]
public class StoryData
{
    public Characters charType;
    public string[] dialogue;
}

/// <summary>
/// LevelData and its PlayerData each have their own unlocked and showhints fields, so the two can
/// hold different values for the same level.
/// </summary>
[Serializable]
public class LevelData
{
    public enum GameType
    {
        normal,
        gacha,
    }
    public PlayerData playerData;
    /// <summary>
    /// When a level sets nothing else, the score thresholds are 10000, 20000 and 30000 for one, two
    /// and three stars.
    /// </summary>
    public int OneStarReq = 10000;
    public int TwoStarReq = 20000;
    public int ThreeStarReq = 30000;
    public int level_id;
    public int level_size;
    public int shufflenumber;
    public string level_name;

    public string level_image;

    public bool showhints;
    public bool unlocked = false;



    public int ImageSize = 512;
    public int xImageOffset = 0;
    public int yImageOffset = 0;

    public int rotateImage = 0;

    public int weighted;

    public bool tutorial;

    public GameType gameType;

    public string level_desc;
}

[Serializable]
public class PlayerData
{
    public int highest_score;
    public int moves_taken;
    public float time_taken;
    public bool unlocked;
    public bool completed;

    public bool showhints;
}

[Serializable]
public class PlayerSettings
{
    public bool tutorial;
    /// <summary>
    /// New settings start with hints, sound effects and music on. SoundManager.Start mutes its two
    /// sources from bgmEnabled and sfxEnabled.
    /// </summary>
    public bool showhints = true;
    public bool sfxEnabled = true;
    public bool bgmEnabled = true;
    public bool newPlayer = true;
    public DateTime gameOpenedAt;
    public DateTime welcomeBackTime;
    public DateTime welcomeTime;
    public DateTime goodMorningTime;
    public DateTime goodAfternoonTime;
    public DateTime goodEveningTime;


}

/// <summary>
/// Enumerations shared across the game: characters, the emote tags of dialogue lines, time of day,
/// tutorial kinds and their steps, and difficulty. MainScene builds one character prefab for each
/// Characters name.
/// </summary>
public enum Characters
{
    Roswaal,
    Emilia,
    Subaru,
    Rem,
    RemDemon,
    Ram,
    Puck,
    Beatrice,
    Felt,
    Elsa,
    Reinhard
}

/// <summary>
/// The tags a dialogue line may hold in braces, such as {IDLE}.
/// </summary>
public enum Emote
{
    ANGRY,
    IDLE,
    HAPPY,
    CRY,
    BOW,
    TALK,
    OPEN_PICTURE,
    FADE_PICTURE,
    CLOSE_PICTURE,
    CLOSE_PUCK
}

public enum TimeOfDay
{
    Morning,
    Afternoon,
    Evening
}

public enum Tutorial
{
    GamePlay,
    GachaSpin
}

public enum TutorialState
{
    GachaPurchaseMenu,
    Episodes,
    GachaLevels,
    Levels,
    Puzzle,
    FirstTileClicked,
    SecondTileClicked,
    GameCollection,
    GameResults,
    End
}

public enum Difficulty
{
    None,
    Easy,
    Normal,
    Extreme
}

/// <summary>
/// The screen or phase the game is in. Menus, music and dialogs follow it. SplashScreenMenu is not
/// the first member, so GameController.Start's change to it lays the menus out on the first frame.
/// </summary>
public enum State
{
    Tutorial,
    SplashScreenMenu,
    OpeningScene,
    StoryDialogue,
    MainMenuWorlds,
    MainMenuLevels,
    MainMenuGachaLevels,
    MainMenuCollection,
    MainMenuNavGacha,
    MainMenuGachaPurchase,
    MainMenuOptions,
    Shuffle,
    Play,
    Pause,
    Solved,
    GameOver
}

public static class GameState
{
    private static State _currentState;

    public static State State
    {
        get { return _currentState; }
        set { _currentState = value; }
    }
}

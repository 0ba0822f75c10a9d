/// <summary>
/// Static holder for one tutorial state, readable and writable from anywhere.
/// </summary>
public static class TutorialGameState
{
    private static TutorialState _currentState;

    public static TutorialState State
    {
        get { return _currentState; }
        set { _currentState = value; }
    }
}

public static class TutorialGameState
{
    private static TutorialState _currentState;

    public static TutorialState _State
    {
        get { return _currentState; }
        set { _currentState = value; }
    }
}

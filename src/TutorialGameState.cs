public static class TutorialGameState
{
    private static _State _currentState;

    public static _State _State
    {
        get { return _currentState; }
        set { _currentState = value; }
    }
}

/// <summary>
/// GameController broadcasts these; Paused blocks handler input, GameOver shows that screen.
/// </summary>
public enum GameState
{
    None,
    Started,
    Paused,
    Resumed,
    GameOver,
    Restarted
}

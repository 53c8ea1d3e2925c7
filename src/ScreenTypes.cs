/// <summary>
/// Keys for GUIManagerBase.ShowScreen; Home is shown at start.
/// </summary>
public enum ScreenTypes
{
    Home,
    Game,
    GameOver
}

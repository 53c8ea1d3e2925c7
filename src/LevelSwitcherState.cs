/// <summary>
/// Only Switching and EndSwitching change the handler's fade.
/// </summary>
public enum LevelSwitcherState
{
    None,
    Idle,
    Switching,
    EndSwitching
}

namespace ConstantsHolder
{
    /// <summary>
    /// FromGame is used after the game has been paused.
    /// </summary>
    public enum SettingsPopupState
    {
        FromHomeScreen,
        FromGame
    }
}

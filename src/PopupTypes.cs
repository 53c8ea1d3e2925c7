/// <summary>
/// Keys for GUIManagerBase ShowPopup and DeactivatePopup.
/// </summary>
public enum PopupTypes
{
    Settings,
    RateUs
}

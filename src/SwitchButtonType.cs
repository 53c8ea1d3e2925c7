public enum SwitchButtonType
{
    Sounds,
    Vibration
}

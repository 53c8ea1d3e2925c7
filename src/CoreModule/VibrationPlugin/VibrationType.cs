namespace CoreModule.VibrationPlugin
{
    public enum VibrationType
    {
        Standard,
        Alert,
        Peek,
        Pop,
        Cancel,
        TryAgain,
        Failed,
        NotificationSuccess,
        NotificationWarning,
        NotificationError,
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Selection
    }
}

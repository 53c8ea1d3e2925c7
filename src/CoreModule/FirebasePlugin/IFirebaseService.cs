namespace CoreModule.FirebasePlugin
{
    /// <summary>
    /// Told by FirebaseAppInitializing whether the Firebase dependencies are available.
    /// </summary>
    public interface IFirebaseService
    {
        void CheckAndFixDependencies(bool status);
    }
}

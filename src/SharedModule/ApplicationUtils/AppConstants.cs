namespace SharedModule.ApplicationUtils
{
    public static class AppConstants
    {
        /// <summary>
        /// Decided once at start from AppFilesManager's debug-file checks (see GameInstaller).
        /// </summary>
        public static bool DevelopmentMode { get; set; }
    }
}

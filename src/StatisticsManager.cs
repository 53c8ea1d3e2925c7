using UnityEngine;

/// <summary>
/// Player statistics and settings, kept in PlayerPrefs so they outlive a restart.
/// </summary>
public static class StatisticsManager
{
    private const string BEST_SCORE_KEY = "BestScore";
    private const string PREV_SCORE_KEY = "PrevScore";
    private const string RATE_US_COMPLETED_KEY = "IsRateUsCompleted";
    private const string SOUNDS_ENABLED_KEY = "IsSoundsEnabled";
    private const string VIBRATION_ENABLED_KEY = "IsVibrationEnabled";

    public static int BestScore
    {
        get => PlayerPrefs.GetInt(BEST_SCORE_KEY, 0);
        set => PlayerPrefs.SetInt(BEST_SCORE_KEY, value);
    }

    public static int PrevScore
    {
        get => PlayerPrefs.GetInt(PREV_SCORE_KEY, 0);
        set => PlayerPrefs.SetInt(PREV_SCORE_KEY, value);
    }

    public static bool IsRateUsCompleted
    {
        get => GetBool(RATE_US_COMPLETED_KEY, false);
        set => SetBool(RATE_US_COMPLETED_KEY, value);
    }

    public static bool IsSoundsEnabled
    {
        get => GetBool(SOUNDS_ENABLED_KEY, true);
        set => SetBool(SOUNDS_ENABLED_KEY, value);
    }

    public static bool IsVibrationEnabled
    {
        get => GetBool(VIBRATION_ENABLED_KEY, true);
        set => SetBool(VIBRATION_ENABLED_KEY, value);
    }

    /// <summary>
    /// Nothing sets a tutorial flag, so the tutorial counts as complete once a level has been completed.
    /// </summary>
    public static bool IsTutorialComplete => BestScore > 0;

    private static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}

using CoreModule.Analytics.FacebookPlugin;
using CoreModule.Analytics.PrivacyPolicy;
using UnityEngine;

/// <summary>
/// Shares the app link with the best score through Facebook (the GameOver screen's share button).
/// </summary>
public class ShareController
{
    private const string SHARE_TITLE = "Can you beat my score?";

    private static ShareController instance;

    private readonly FacebookModule facebookModule;
    private readonly LinkCollector linkCollector;

    public ShareController(FacebookModule facebookModule, LinkCollector linkCollector)
    {
        this.facebookModule = facebookModule;
        this.linkCollector = linkCollector;
        // The latest constructed instance serves ShareHighScore.
        instance = this;
    }

    public static void ShareHighScore()
    {
        // An instance must already have been constructed, or this throws NullReferenceException.
        instance.facebookModule.ShareLink(instance.linkCollector.SharingAppLink, SHARE_TITLE,
            $"My best score is {StatisticsManager.BestScore}", isShared => Debug.Log($"Share of the best score: {(isShared ? "done" : "not done")}"));
    }
}

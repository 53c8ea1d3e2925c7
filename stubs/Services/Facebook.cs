// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a small replacement written for this project.
// There is no account here: calls are logged, login is cancelled and sharing succeeds without a post id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    internal sealed class Result : ILoginResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public string PostId { get; set; }
    }

    /// <summary>
    /// Callbacks run synchronously, before the call returns.
    /// </summary>
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// onHideUnity is never called here, though the Facebook SDK calls it when its dialogs
        /// pause and resume the game. IsInitialized is true as soon as Init returns, while the SDK
        /// sets it only once initialization completes.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Debug.Log("Facebook: initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("Facebook: app activated");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var text = $"Facebook: event {logEvent}";
            if (valueToSum.HasValue)
                text += $" value {valueToSum.Value.ToString(CultureInfo.InvariantCulture)}";
            if (parameters != null && parameters.Count > 0)
                text += $" ({string.Join(", ", parameters.Select(x => $"{x.Key} = {Convert.ToString(x.Value, CultureInfo.InvariantCulture)}"))})";
            Debug.Log(text);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Debug.Log($"Facebook: login with read permissions ({string.Join(", ", permissions ?? new string[0])}); no account, cancelled");
            callback?.Invoke(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
        }

        /// <summary>
        /// photoURL is ignored and no dialog opens.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL,
            FacebookDelegate<IShareResult> callback)
        {
            Debug.Log($"Facebook: share link {contentURL} (title \"{contentTitle}\", description \"{contentDescription}\")");
            callback?.Invoke(new Result { RawResult = "{}" });
        }
    }
}

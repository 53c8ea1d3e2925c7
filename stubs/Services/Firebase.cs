// Stand-in for the Firebase SDK (app, Analytics and Remote Config), a small replacement written for this
// project. There is no server: analytics events are logged and Remote Config serves its defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        /// <summary>
        /// Already done: every dependency is available.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Debug.Log("Firebase: dependencies checked (Available)");
            return Task.FromResult(DependencyStatus.Available);
        }
    }

    internal static class FirebaseFormat
    {
        internal static string Value(object value) => value switch
        {
            null => string.Empty,
            bool flag => flag ? "true" : "false",
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString() => $"{name} = {FirebaseFormat.Value(value)}";
    }

    /// <summary>
    /// Logs the events while collection is on (the default).
    /// </summary>
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        private static bool collectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            collectionEnabled = enabled;
            Debug.Log($"Firebase Analytics: collection {(enabled ? "enabled" : "disabled")}");
        }

        public static void LogEvent(string name) => Log(name);

        public static void LogEvent(string name, string parameterName, int parameterValue) =>
            Log(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, long parameterValue) =>
            Log(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, double parameterValue) =>
            Log(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            Log(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters) => Log(name, parameters);

        /// <summary>
        /// No name or parameter is checked here. Firebase Analytics rejects events that break its
        /// naming rules, such as names over 40 characters, but this logs every event while
        /// collection is on.
        /// </summary>
        private static void Log(string name, params Parameter[] parameters)
        {
            if (!collectionEnabled)
                return;
            var listed = (parameters ?? new Parameter[0]).Where(x => x != null).ToList();
            var suffix = listed.Count == 0 ? string.Empty : $" ({string.Join(", ", listed)})";
            Debug.Log($"Firebase Analytics: event {name}{suffix}");
        }
    }
}

namespace Firebase.RemoteConfig
{
    public class ConfigSettings
    {
        /// <summary>
        /// Setting this only logs it. In Firebase, developer mode lifts fetch throttling, and here
        /// nothing is ever fetched.
        /// </summary>
        public bool IsDeveloperMode { get; set; }
    }

    /// <summary>
    /// Only StringValue and BooleanValue exist here. Firebase's ConfigValue also gives LongValue,
    /// DoubleValue, ByteArrayValue and the value's Source.
    /// </summary>
    public struct ConfigValue
    {
        internal ConfigValue(string value)
        {
            StringValue = value ?? string.Empty;
        }

        public string StringValue { get; }

        /// <summary>
        /// True for "true", "1", "yes", "y", "on" or "t" (any case); false otherwise.
        /// </summary>
        public bool BooleanValue
        {
            get
            {
                switch ((StringValue ?? string.Empty).Trim().ToLowerInvariant())
                {
                    case "true":
                    case "1":
                    case "yes":
                    case "y":
                    case "on":
                    case "t":
                        return true;
                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>
    /// No server is reached: nothing is ever fetched, so the active values are the defaults.
    /// </summary>
    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> activeValues = new Dictionary<string, string>();
        private static ConfigSettings settings = new ConfigSettings();

        public static ConfigSettings Settings
        {
            get => settings;
            set
            {
                settings = value ?? new ConfigSettings();
                Debug.Log($"Firebase Remote Config: settings (developer mode = {settings.IsDeveloperMode})");
            }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            activeValues.Clear();
            if (defaults != null)
            {
                foreach (var pair in defaults)
                    activeValues[pair.Key] = FirebaseFormat.Value(pair.Value);
            }
            Debug.Log($"Firebase Remote Config: {activeValues.Count} defaults set");
        }

        /// <summary>
        /// cacheExpiration has no effect, and the returned task has already completed.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Debug.Log($"Firebase Remote Config: fetch (cache expiration {cacheExpiration}); no server, nothing fetched");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns false: nothing was fetched, so the active values stay the defaults.
        /// </summary>
        public static bool ActivateFetched()
        {
            Debug.Log("Firebase Remote Config: activate fetched (nothing fetched)");
            return false;
        }

        public static ConfigValue GetValue(string key) =>
            new ConfigValue(key != null && activeValues.TryGetValue(key, out var value) ? value : string.Empty);
    }
}

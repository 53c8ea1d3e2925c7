/*
 * Wraps Firebase Remote Config behind the app's provider interface. The Firebase startup check
 * passes its result in, and the provider collects the default key-value pairs. When Firebase is
 * available, it raises StartInitialization, installs the defaults, fetches and activates remote
 * values, then raises Ready. The getters read whatever Firebase currently holds.
 */
using System;
using System.Collections.Generic;
using CoreModule.FirebasePlugin;
using Firebase.RemoteConfig;
using SharedModule.ApplicationUtils;
using SharedModule.RemoteConfig;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace CoreModule.RemoteConfig.FirebasePlugin
{
    public class FirebaseRemoteConfigProvider :
        IRemoteConfigProvider, IFirebaseService
    {
        public event Action StartInitialization;
        public event Action Ready;

        private readonly RemoteConfigKeeper.Settings settings;
        private bool isFirebaseAppInit;

        /// <summary>
        /// Built on each dependency callback and cleared once handed to Firebase, so it holds data
        /// only between those two steps.
        /// </summary>
        private Dictionary<string, object> defaultValues;

        public FirebaseRemoteConfigProvider(RemoteConfigKeeper.Settings settings)
        {
            this.settings = settings;
        }

        public void CheckAndFixDependencies(bool status)
        {
            isFirebaseAppInit = status;

            defaultValues = new Dictionary<string, object>();
            
            if (settings != null)
            {
                foreach (var container in settings.valuesList)
                {
                    // The indexer lets a later entry with a repeated key overwrite an earlier one.
                    // For example, two entries for the same key keep the second value.
                    defaultValues[container.Key] = container.Value;
                }
            }

            FirebaseAppInitializing(isFirebaseAppInit);
        }

        private void FirebaseAppInitializing(bool status)
        {
            // When Firebase is unavailable, neither event fires. RemoteConfigKeeper then keeps
            // reporting the fetch as incomplete and returns its fallback values.
            if (!status)
            {
                return;
            }
            
            StartInitialization?.Invoke();
            
            FirebaseRemoteConfig.Settings = new ConfigSettings
            {
                IsDeveloperMode = AppConstants.DevelopmentMode
            };

            // Firebase receives a new dictionary built from the defaults, so clearing the field on
            // the next line does not touch what was installed.
            FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>(defaultValues));
            defaultValues = null;

            FirebaseRemoteConfig.FetchAsync(
                    AppConstants.DevelopmentMode ? TimeSpan.Zero : new TimeSpan(0, 0, 59, 0) // 59 min
                )
                .ContinueWith(taskFetch =>
                {
                    if (!(taskFetch.IsFaulted || taskFetch.IsCanceled))
                    {
                        Debug.Log(ColorString.Paint(Color.magenta, "FirebaseRemoteConfigProvider", "FetchAsync complete"));
                        // Only activated values become visible to GetValue. A failed fetch leaves
                        // the defaults or earlier activated values in place.
                        FirebaseRemoteConfig.ActivateFetched();
                    }
                    else
                    {
                        Debug.Log(
                            ColorString.Paint(
                                Color.red,
                                "FirebaseRemoteConfigProvider",
                                "FetchAsync error: " + taskFetch.Exception?.Message
                            )
                        );
                    }

                    // Ready fires after success and failure alike, so it marks the fetch as
                    // finished, not as successful.
                    Ready?.Invoke();
                });
        }

        public string GetStringValues(string key)
        {
            var value = FirebaseRemoteConfig.GetValue(key).StringValue;

            if (AppConstants.DevelopmentMode)
            {
                Debug.Log(ColorString.Paint(Color.magenta, "FirebaseRemoteConfigProvider", $"GetValue ({key}: {value})"));
            }
            return value;
        }

        public bool GetBoolValues(string key)
        {
            var value = FirebaseRemoteConfig.GetValue(key).BooleanValue;

            if (AppConstants.DevelopmentMode)
            {
                Debug.Log(ColorString.Paint(Color.magenta, "FirebaseRemoteConfigProvider", $"GetValue ({key}: {value})"));
            }
            return value;
        }


    }
}

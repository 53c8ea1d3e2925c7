/*
 * Fronts the remote-config provider for the rest of the app. It relays the provider's start and
 * ready events to callbacks registered through Subscribe and records when the fetch has finished.
 * Lookups return fallbacks until then, or whenever no provider is bound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace SharedModule.RemoteConfig
{
    public class RemoteConfigKeeper : IInitializable, IDisposable
    {
        private readonly IRemoteConfigProvider provider;
        
        /// <summary>
        /// These events are private, so callers attach only through Subscribe and UnSubscribe.
        /// </summary>
        private event Action StartInitializeProvider;
        private event Action ActivateProvider;

        public bool IsFetchComplete { get; private set; }
        
        public RemoteConfigKeeper(
            [InjectOptional] IRemoteConfigProvider provider
        )
        {
            this.provider = provider;
        }

        public void Initialize()
        {
            if (provider == null)
            {
                Debug.Log(ColorString.Paint(Color.red, "RemoteConfigKeeper", "provider is missed"));
                return;
            }

            provider.Ready += ProviderOnReady;
            provider.StartInitialization += Provider_StartInitialization;
        }
        
        private void ProviderOnReady()
        {
            IsFetchComplete = true;
            // Fires once per provider Ready. A callback subscribed afterwards is not called, so
            // late callers should check IsFetchComplete first.
            ActivateProvider?.Invoke();
        }

        private void Provider_StartInitialization()
        {
            StartInitializeProvider?.Invoke();
        }

        public string GetStringValues(string key)
        {
            // Returns an empty string before Ready, or when no provider is bound.
            return IsFetchComplete && provider != null ? provider.GetStringValues(key) : string.Empty;
        }

        public bool GetBoolValues(string key)
        {
            // Returns false before Ready or when no provider is bound, so a false value and a
            // not-yet-fetched key look the same.
            return  IsFetchComplete && provider != null && provider.GetBoolValues(key);
        }

        public void Subscribe(Action callback, Action startInitCallback = null)
        {
            ActivateProvider += callback;

            if (startInitCallback != null)
            {
                StartInitializeProvider += startInitCallback;
            }
        }

        public void UnSubscribe(Action callback, Action startInitCallback = null)
        {
            ActivateProvider -= callback;
            
            if (startInitCallback != null)
            {
                StartInitializeProvider -= startInitCallback;
            }
        }

        public void Dispose()
        {
            if (provider == null)
            {
                return;
            }
            
            provider.Ready -= ProviderOnReady;
            provider.StartInitialization -= Provider_StartInitialization;
        }

        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Key-value pairs that the Firebase provider installs as Remote Config defaults before
            /// fetching.
            /// </summary>
            public List<Container> valuesList;
            
            [Serializable]
            public class Container
            {
                public string Key;
                public string Value;
            }
        }
    }
}

/*
 * Stores the privacy-policy acceptance flag in PlayerPrefs and announces every change through a
 * static event. Listeners can subscribe to that event without holding the module.
 */
using System;
using SharedModule.ApplicationUtils;
using UnityEngine;
using Zenject;

namespace CoreModule.Analytics.PrivacyPolicy
{
    public class PrivacyPolicyModule :IInitializable
    {
        public static event Action<bool> AcceptPrivacyPolicyValueUpdated;

        public bool IsToAcceptPrivacyPolicy
        {
            // A stored 1 reads as accepted. If the key was never written, the default of 1 also
            // makes this true.
            get => PlayerPrefs.GetInt("#TestedValue", 1) == 1;
            
            set
            {
                PlayerPrefs.SetInt("#TestedValue", value ? 1 : 0);
                // The event fires for false as well as true, after the new value is stored.
                OnAcceptPrivacyPolicyValueUpdated(value);
            }
        }
        
        public void Initialize()
        {
            if (AppConstants.DevelopmentMode)
            {
                Debug.Log($"Initialize : {this}");
            }
        }

        private void OnAcceptPrivacyPolicyValueUpdated(bool obj)
        {
            AcceptPrivacyPolicyValueUpdated?.Invoke(obj);
        }
    }
}

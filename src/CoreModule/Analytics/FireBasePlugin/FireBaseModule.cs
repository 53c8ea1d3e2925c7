/*
 * Adapts Firebase Analytics to the privacy-policy gate. Unlike the Facebook module, it does no
 * setup in its constructor. It waits for CheckAndFixDependencies to report that the Firebase app
 * is ready, then enables collection, logs a login event and sets IsInit, or disables collection if
 * the policy is not accepted. Later policy changes switch collection on or off, and each SendEvent
 * overload logs only while the policy is accepted.
 */
using CoreModule.Analytics.PrivacyPolicy;
using CoreModule.FirebasePlugin;
using Firebase.Analytics;
using Zenject;

namespace CoreModule.Analytics.FireBasePlugin
{
    public class FireBaseModule : AnalitycsModule, IFirebaseService
    {
        /// <summary>
        /// Remembers the last dependency status so that Create can retry setup with it later.
        /// </summary>
        private bool isFirebaseAppInitialized = false;
        public FireBaseModule([Inject]PrivacyPolicyModule privacyPolicyModule) 
        {
            PrivacyPolicyModule = privacyPolicyModule;
        }

        /// <summary>
        /// A false status or an earlier success makes this a no-op, so the login event is logged at
        /// most once.
        /// </summary>
        private void AppInitializingOnInitialized(bool status)
        {
            if (status == false) 
                return;

            if (IsInit)
                return;

            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
            {
                FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
                IsInit = true;
            }
            else
            {
                FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);
            }        
        }

        /// <summary>
        /// Stores the status before attempting setup, so a later Create sees it.
        /// </summary>
        public void CheckAndFixDependencies(bool status) 
        {
            isFirebaseAppInitialized = status;
            AppInitializingOnInitialized(status);
        }

        protected sealed override void Create()
        {
            AppInitializingOnInitialized(isFirebaseAppInitialized);
        }

        /// <summary>
        /// Switches collection on or off with the new acceptance value; this override does not
        /// change IsInit.
        /// </summary>
        protected override void PrivacyPolicyModuleOnAcceptPrivacyPolicyValueUpdated(bool status)
        {
            base.PrivacyPolicyModuleOnAcceptPrivacyPolicyValueUpdated(status);
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(status);
        }

        /// <summary>
        /// Every overload checks acceptance at send time, so an event dequeued after the policy is
        /// withdrawn is discarded.
        /// </summary>
        public void SendEvent(string eventName, string paramName, int value)
        {
            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
                FirebaseAnalytics.LogEvent(eventName, paramName, value);
        }
        public void SendEvent(string eventName, string paramName, double value)
        {
            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
                FirebaseAnalytics.LogEvent(eventName, paramName, value);
        }
        public void SendEvent(string eventName, string paramName, float value)
        {
            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
                FirebaseAnalytics.LogEvent(eventName, paramName, value);
        }
        public void SendEvent(string eventName, string paramName, string value)
        {
            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
                FirebaseAnalytics.LogEvent(eventName, paramName, value);
        }
        public void SendEvent(string eventName, Parameter[] parameters)
        {
            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
                FirebaseAnalytics.LogEvent(eventName, parameters);
        }
        public void SendEvent(string eventName) 
        {
            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
                FirebaseAnalytics.LogEvent(eventName);
        }
    }
}

/*
 * Wraps the Facebook SDK for analytics events, login and link sharing, and gates all of it on the
 * privacy-policy acceptance held by PrivacyPolicyModule. Construction calls Create, which
 * initializes the SDK once the policy is accepted, or only activates the app if the SDK is already
 * initialized. A successful init sets IsInit, which senders poll before dispatching queued events.
 * A single currentActivity field serializes the asynchronous SDK requests: Create, Login and
 * ShareLink each return without doing anything while another request is pending, and the matching
 * callback resets the field to None.
 */
using System;
using System.Collections.Generic;
using CoreModule.Analytics.PrivacyPolicy;
using Facebook.Unity;
using UnityEngine;
using Zenject;

namespace CoreModule.Analytics.FacebookPlugin
{
    public class FacebookModule : AnalitycsModule
    {
        private const string PERMISSION_PUBLIC_PROFILE = "public_profile";
        
        /// <summary>
        /// Caller's callback, stored by Login and invoked from PermissionsCallback; each accepted
        /// Login call replaces it.
        /// </summary>
        private Action<bool> loginCallback = null;
        /// <summary>
        /// The one SDK request in flight; only when it is None may a new Init, Login or Share
        /// start.
        /// </summary>
        private FacebookActivity currentActivity = FacebookActivity.None;

        private enum FacebookActivity
        {
            None,
            Init,
            Login,
            Share
        }

        /// <summary>
        /// Calls Create at once, so initialization begins as soon as Zenject constructs the module,
        /// provided the policy is already accepted.
        /// </summary>
        public FacebookModule([Inject]PrivacyPolicyModule privacyPolicyModule) 
        {
            PrivacyPolicyModule = privacyPolicyModule;
            Create();
        }

        protected sealed override void Create()
        {
            // Returns early once initialized or while any request is pending, so repeated calls
            // never start a second FB.Init.
            if (IsInit)
                return;

            if (currentActivity != FacebookActivity.None)
                return;

            // Without policy acceptance nothing is started here and IsInit is left as it was.
            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
            {
                if (!FB.IsInitialized)
                {
                    currentActivity = FacebookActivity.Init;
                    FB.Init(InitCallback, OnHideUnity);
                }
                else
                {
                    // SDK already initialized: this path only logs app activation and does not set
                    // IsInit.
                    FB.ActivateApp();
                }
            }
        }

        /// <summary>
        /// Runs when FB.Init finishes; only a successful init marks the module ready, and in either
        /// case the activity is cleared so a later Create can try again.
        /// </summary>
        private void InitCallback ()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                IsInit = true;
            }
            else
            {
                Debug.Log ("Failed to Initialize the Facebook SDK");
            }

            currentActivity = FacebookActivity.None;
        }
 

        /// <summary>
        /// Sets timeScale to 0 while the SDK hides the game and to 1 when the game is shown again.
        /// </summary>
        private void OnHideUnity (bool isGameShown)
        {
             if (!isGameShown)
             {
                 Time.timeScale = 0;
             } else {
                 Time.timeScale = 1;
             }
        }

        /// <summary>
        /// Requests the public_profile read permission, and PermissionsCallback reports true or
        /// false. While another request is pending the call is dropped and the callback never runs.
        /// </summary>
        public void Login(Action<bool> loginCallback)
        {
            if (currentActivity != FacebookActivity.None)
                return;
                
            currentActivity = FacebookActivity.Login;
            this.loginCallback = loginCallback;
            var perms = new List<string>(){PERMISSION_PUBLIC_PROFILE};
	        FB.LogInWithReadPermissions(perms, PermissionsCallback);
        }

        /// <summary>
        /// While another request is pending the call is dropped and sharingCallback is never
        /// invoked.
        /// </summary>
        public void ShareLink(string link, string contentTitle, string contentDescription, Action<bool> sharingCallback) 
        {
            if (currentActivity != FacebookActivity.None)
                return;

            currentActivity = FacebookActivity.Share;
            FacebookDelegate<IShareResult> shareCallback = delegate (IShareResult result) {

                // Cancelled shares and shares with an error report false.
                if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
                {
                    sharingCallback?.Invoke(false);
                }
                else if (!String.IsNullOrEmpty(result.PostId))
                {
                    sharingCallback?.Invoke(false);
                }
                else
                {
                    sharingCallback?.Invoke(true);
                }

                // The activity is cleared only inside the SDK callback, so other requests stay
                // blocked until the share dialog has finished.
                currentActivity = FacebookActivity.None;
            };

            FB.ShareLink(new Uri(link), contentTitle, contentDescription, null, shareCallback);
        }

        /// <summary>
        /// The event is discarded, not kept, when the policy is not accepted; by then FbSender has
        /// already removed it from its queue.
        /// </summary>
        public void SendEvent(string eventName, Dictionary<string, object> parameters)
        {
            if (PrivacyPolicyModule.IsToAcceptPrivacyPolicy)
                FB.LogAppEvent(eventName, parameters: parameters);   
        }

        /// <summary>
        /// Clears the activity first so the callback may start another request; it reports true
        /// only when there is no error, no cancellation and a non-empty raw result.
        /// </summary>
        private void PermissionsCallback(ILoginResult result)
        {
            currentActivity = FacebookActivity.None;
            if (result == null)
            {
                loginCallback?.Invoke(false);
                return;
            }

            if (!string.IsNullOrEmpty(result.Error)) {
                if (loginCallback != null) {
                    loginCallback(false);
                }
            } else if (result.Cancelled) {
                if (loginCallback != null) {
                    loginCallback(false);
                }
            } else if (!string.IsNullOrEmpty(result.RawResult)) {
                if (loginCallback != null) {
                    loginCallback(true);
                }
            } else {
                if (loginCallback != null) {
                    loginCallback(false);
                }
            }
	    }
    }
}

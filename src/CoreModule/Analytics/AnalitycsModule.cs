/*
 * Starts analytics once the privacy policy is accepted. Initialize subscribes to the acceptance
 * event, each true value calls Create, and Dispose removes the handler.
 */
using System;
using CoreModule.Analytics.PrivacyPolicy;
using SharedModule.ApplicationUtils;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace CoreModule.Analytics
{
    public partial class AnalitycsModule : IInitializable, IDisposable
    {
        protected PrivacyPolicyModule PrivacyPolicyModule; 
        
        public bool IsInit { get; protected set; }

        public virtual void Initialize()
        {
            if (AppConstants.DevelopmentMode)
            {
                Debug.Log($"Initialize : {this}");
            }
            
            // The name PrivacyPolicyModule resolves here to the type's static event, so
            // subscribing does not need the field to be set. A false value is ignored. Dispose
            // must run, or the static event keeps a reference to this instance.
            PrivacyPolicyModule.AcceptPrivacyPolicyValueUpdated += PrivacyPolicyModuleOnAcceptPrivacyPolicyValueUpdated;
        }

        protected virtual void PrivacyPolicyModuleOnAcceptPrivacyPolicyValueUpdated(bool status)
        {
            if (status)
            {
                Create();
            }
        }

        public virtual void Dispose()
        {
            PrivacyPolicyModule.AcceptPrivacyPolicyValueUpdated -= PrivacyPolicyModuleOnAcceptPrivacyPolicyValueUpdated;
        }
    }
}

/*
 * Holds the app's legal and sharing links in an editor-created asset. Each value is set in the
 * inspector and read back through a matching read-only property.
 */
using UnityEngine;

namespace CoreModule.Analytics.PrivacyPolicy
{
    [CreateAssetMenu(fileName = "PrivacyPolicyLinkCollector", menuName = "SO/PrivacyPolicyLinkCollector/Create ", order = 4)]
    public class LinkCollector : ScriptableObject
    {
        [SerializeField]
        private string termsAndConditionsLink;
        [SerializeField]
        private string privacyPolicyLink;
        [SerializeField]
        private string licenseLink;
        [SerializeField]
        private string unsubscribeLink;
        [SerializeField]
        private string sharingAppLink;

        /// <summary>
        /// The properties return the serialized strings unchanged, with no validation or fallback.
        /// </summary>
        public string TermsAndConditionsLink => termsAndConditionsLink;
        public string PrivacyPolicyLink => privacyPolicyLink;
        public string LicenseLink => licenseLink;
        public string UnsubscribeLink => unsubscribeLink;
        public string SharingAppLink => sharingAppLink;
    }
}

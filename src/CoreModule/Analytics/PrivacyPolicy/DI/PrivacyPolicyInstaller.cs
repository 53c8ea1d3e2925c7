/*
 * Registers the privacy-policy services with Zenject. The serialized link asset is bound as a
 * single instance when it is assigned, and the policy module is bound as an eagerly created
 * singleton in every case.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace CoreModule.Analytics.PrivacyPolicy.DI
{
    [CreateAssetMenu(fileName = "PrivacyPolicyInstaller", menuName = "Installers/PrivacyPolicy/PrivacyPolicyInstaller")]
    public class PrivacyPolicyInstaller : ScriptableObjectInstaller<PrivacyPolicyInstaller>
    {
        [SerializeField]
        private LinkCollector linkCollector;
        
        public override void InstallBindings()
        {
            // A missing asset only logs an error, and this installer then adds no LinkCollector
            // binding.
            if (linkCollector != null)
            {
                Container
                    .Bind<LinkCollector>()
                    .FromInstance(linkCollector)
                    .AsSingle()
                    .NonLazy();
            }
            else
            {
                Debug.LogError("Can't find link to PrivacyPolicyLinkCollector asset");
            }
            
            // Binding the interfaces as well exposes IInitializable, so Zenject calls the module's
            // Initialize at startup.
            Container.BindInterfacesAndSelfTo<PrivacyPolicyModule>()
                .AsSingle()
                .NonLazy();
        }
    }
}

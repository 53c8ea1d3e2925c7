/*
 * Installs the Firebase remote-config provider. The serialized default values are bound as an
 * instance for its constructor, and one singleton is bound under both the provider contract and
 * the Firebase-service contract.
 */
using CoreModule.FirebasePlugin;
using SharedModule.RemoteConfig;
using UnityEngine;
using Zenject;

namespace CoreModule.RemoteConfig.FirebasePlugin.DI
{
    [CreateAssetMenu(fileName = "FirebaseRemoteConfigInstaller", menuName = "Installers/RemoteConfig/Providers/FirebaseRemoteConfigInstaller")]
    public class FirebaseRemoteConfigInstaller : ScriptableObjectInstaller<FirebaseRemoteConfigInstaller>
    {
        [SerializeField]
        private RemoteConfigKeeper.Settings settings;
        
        public override void InstallBindings()
        {
            Container.BindInstance(settings);
            
            // Both contracts map to one singleton, so the startup check and RemoteConfigKeeper
            // work with the same object.
            Container.Bind(new [] { typeof(IRemoteConfigProvider), typeof(IFirebaseService) })
                .To<FirebaseRemoteConfigProvider>()
                .AsSingle()
                .NonLazy();
        }
    }
}

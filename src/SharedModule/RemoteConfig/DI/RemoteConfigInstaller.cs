/*
 * Binds RemoteConfigKeeper, then runs a serialized provider installer in the same container so the
 * keeper's optional provider dependency can resolve.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace SharedModule.RemoteConfig.DI
{
    [CreateAssetMenu(fileName = "RemoteConfigInstaller", menuName = "Installers/RemoteConfig/RemoteConfigInstaller")]
    public class RemoteConfigInstaller : ScriptableObjectInstaller<RemoteConfigInstaller>
    {
        [SerializeField]
        private ScriptableObjectInstaller providerInstaller;
        
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<RemoteConfigKeeper>().AsSingle().NonLazy();
            
            if (providerInstaller == null)
            {
                Debug.Log(ColorString.Paint(Color.red, "RemoteConfigInstaller", "provider is missed"));
                return;
            }

            // Injecting first gives the nested installer this Container before its bindings run.
            // Without a provider installer, the keeper is still bound and works with no provider.
            Container.Inject(providerInstaller);
            providerInstaller.InstallBindings();
        }
    }
}

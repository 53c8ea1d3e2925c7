/*
 * Binds the Firebase startup check as an eagerly created singleton together with its interfaces,
 * so Zenject runs its Initialize when the container starts.
 */
using UnityEngine;
using Zenject;

namespace CoreModule.FirebasePlugin.DI
{
    [CreateAssetMenu(fileName = "FirebaseAppInstaller", menuName = "Installers/Firebase/FirebaseAppInstaller", order = 11)]
    public class FirebaseAppInstaller : ScriptableObjectInstaller<FirebaseAppInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<FirebaseAppInitializing>().AsSingle().NonLazy();
        }
    }
}

/*
 * Registers one FireBaseModule under three contracts, visible only to FireBaseSender and
 * FirebaseAppInitializing, and binds FireBaseSender as a Sender that Zenject ticks each frame.
 */
using CoreModule.FirebasePlugin;
using SharedModule.Analytics;
using UnityEngine;
using Zenject;

namespace CoreModule.Analytics.FireBasePlugin.DI
{
    [CreateAssetMenu(fileName = "FirebaseInstaller", menuName = "Installers/Analytics/FirebaseInstaller")]
    public class FirebaseInstaller : ScriptableObjectInstaller<FirebaseInstaller>
    {
        public override void InstallBindings()
        {
            // Because of WhenInjectedInto, this binding supplies the module only to those two
            // classes.
            Container.Bind<AnalitycsModule, IFirebaseService, FireBaseModule>().To<FireBaseModule>().AsSingle()
                .WhenInjectedInto<FireBaseSender, FirebaseAppInitializing>();

            Container.Bind<Sender, ITickable>().To<FireBaseSender>().AsSingle();
        }
    }
}

/*
 * Zenject installer asset that wires the Facebook analytics module and its queued event sender
 * into the container.
 */
using SharedModule.Analytics;
using UnityEngine;
using Zenject;

namespace CoreModule.Analytics.FacebookPlugin.DI
{
    [CreateAssetMenu(fileName = "FacebookInstaller", menuName = "Installers/Analytics/FacebookInstaller")]
    public class FacebookInstaller : ScriptableObjectInstaller<FacebookInstaller>
    {
        public override void InstallBindings()
        {
            // NonLazy builds the module at install time, so its constructor starts SDK setup
            // without waiting for something to request it.
            Container.BindInterfacesAndSelfTo<FacebookModule>().AsSingle().NonLazy();
            // Binding FbSender as ITickable lets Zenject call its Tick every frame.
            Container.Bind<Sender, ITickable>().To<FbSender>().AsSingle();
        }
    }
}

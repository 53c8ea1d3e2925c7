/*
 * Top-level analytics installer asset. Two inspector toggles decide whether the Firebase and
 * Facebook sub-installers run inside this installer's container. The installer then binds the
 * shared settings, the event listener and AnalyticsManager, all created eagerly.
 */
using CoreModule.FirebasePlugin;
using SharedModule.Analytics;
using Zenject;
using UnityEngine;

namespace CoreModule.Analytics.Installer
{
    [CreateAssetMenu(fileName = "AnalyticInstaller", menuName = "Installers/Analytics/AnalyticInstaller", order = 22)]
    public class AnalyticInstaller : ScriptableObjectInstaller<AnalyticInstaller>
    {
        [Space]
        [SerializeField] private bool isEnableFireBase;
        [SerializeField] private ScriptableObjectInstaller fireBaseInstaller;

        [Space]
        [SerializeField] private bool isEnableFacebook;
        [SerializeField] private ScriptableObjectInstaller facebookInstaller;

        [Space]
        [SerializeField] private AnalyticsManager.Settings settings;

        [SerializeField] private AnalyticEvent lookingEvent;

        public override void InstallBindings()
        {
            if (isEnableFireBase)
            {
                // Injecting the referenced asset hands it this installer's Container before its
                // InstallBindings runs; otherwise the sub-installer would have no container to
                // bind into.
                Container.Inject(fireBaseInstaller);
                fireBaseInstaller.InstallBindings();
            }

            if (isEnableFacebook)
            {
                Container.Inject(facebookInstaller);
                facebookInstaller.InstallBindings();
            }

            // Binds the inspector-configured settings object as an instance so that other classes
            // can inject it.
            Container.BindInstance(settings).NonLazy();
            Container.Bind<AnalyticsEventListener>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AnalyticsManager>().AsSingle().NonLazy();
        }

    }
}

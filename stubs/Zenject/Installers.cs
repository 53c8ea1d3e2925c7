// A small replacement for Zenject written for this project: the installers that a SceneContext (or
// another installer, through Container.Inject) gives a container before calling InstallBindings.
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
        }
    }

    public class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
        }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}

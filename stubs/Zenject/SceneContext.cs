// A small replacement for Zenject written for this project: the scene's composition root, which installs
// the bindings, injects the scene and drives Initialize, Tick and Dispose, and the ZenAutoInjecter that
// injects objects copied at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        [SerializeField] private List<MonoInstaller> monoInstallers = new List<MonoInstaller>();
        [SerializeField] private List<ScriptableObjectInstaller> scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        private List<ITickable> tickables = new List<ITickable>();
        private List<IDisposable> disposables = new List<IDisposable>();

        /// <summary>
        /// The context whose scene is alive, for ZenAutoInjecter; null when there is none.
        /// </summary>
        internal static SceneContext Current { get; private set; }

        public DiContainer Container { get; private set; }

        public List<MonoInstaller> Installers
        {
            get => monoInstallers;
            set => monoInstallers = value ?? new List<MonoInstaller>();
        }

        public List<ScriptableObjectInstaller> ScriptableObjectInstallers
        {
            get => scriptableObjectInstallers;
            set => scriptableObjectInstallers = value ?? new List<ScriptableObjectInstaller>();
        }

        private void Awake()
        {
            Current = this;
            Container = new DiContainer();
            foreach (var installer in scriptableObjectInstallers.Where(x => x != null))
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var installer in monoInstallers.Where(x => x != null))
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var behaviour in FindObjectsOfType<MonoBehaviour>(true))
            {
                if (!(behaviour is MonoInstaller) && !(behaviour is SceneContext))
                    Container.Inject(behaviour);
            }
            Container.ResolveNonLazy();
            var initializables = Container.ResolveDistinct<IInitializable>();
            tickables = Container.ResolveDistinct<ITickable>();
            disposables = Container.ResolveDistinct<IDisposable>();
            foreach (var initializable in initializables)
                initializable.Initialize();
        }

        private void Update()
        {
            foreach (var tickable in tickables)
                tickable.Tick();
        }

        private void OnDestroy()
        {
            if (Current == this)
                Current = null;
            var toDispose = disposables;
            disposables = new List<IDisposable>();
            tickables = new List<ITickable>();
            foreach (var disposable in toDispose)
                disposable.Dispose();
        }
    }

    /// <summary>
    /// Injects every script in its object's tree from the live SceneContext, for copies made at run time.
    /// </summary>
    public class ZenAutoInjecter : MonoBehaviour
    {
        private void Awake()
        {
            var container = SceneContext.Current?.Container;
            if (container == null)
                return;
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!(behaviour is ZenAutoInjecter))
                    container.Inject(behaviour);
            }
        }
    }
}

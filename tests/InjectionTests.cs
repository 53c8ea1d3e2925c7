/*
 * Resolves services from a loaded scene's SceneContext container and checks that separate module
 * installers were combined into one graph. The first test reads private fields through Get and
 * compares the lists injected into AnalyticsEventListener and FirebaseAppInitializing. It also
 * checks that one remote config provider instance is shared, then waits for the fetch and checks
 * how queued analytics events are drained. The second test clicks Play and checks that the spawned
 * GameFieldController received the container's LevelSwitcher.
 */
using System.Collections.Generic;
using System.Linq;
using CoreModule.Analytics.FacebookPlugin;
using CoreModule.Analytics.FireBasePlugin;
using CoreModule.FirebasePlugin;
using CoreModule.RemoteConfig.FirebasePlugin;
using Example;
using SharedModule.Analytics;
using SharedModule.RemoteConfig;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The installers as GameScene puts them into one SceneContext, and ZenAutoInjecter on the game's prefabs.
    /// </summary>
    public class InjectionTests : EngineFixture
    {
        [Fact]
        public void TheModuleInstallersJoinTheServicesInOneContext()
        {
            var scene = GameScene.Load(1);
            var container = scene.SceneContext.Container;

            var senders = (List<Sender>)container.Resolve<AnalyticsEventListener>().Get("senders");
            // Ordering by type name keeps the check independent of the order in which the
            // installers registered the senders.
            Assert.Equal(new[] { typeof(FbSender), typeof(FireBaseSender) }, senders.Select(x => x.GetType()).OrderBy(x => x.Name));
            var services = (List<IFirebaseService>)container.Resolve<FirebaseAppInitializing>().Get("firebaseServices");
            Assert.Equal(new[] { typeof(FireBaseModule), typeof(FirebaseRemoteConfigProvider) }, services.Select(x => x.GetType()).OrderBy(x => x.Name));
            Assert.Same(container.Resolve<IRemoteConfigProvider>(), container.Resolve<RemoteConfigKeeper>().Get("provider"));
            // The provider inside the Firebase service list and the one bound as
            // IRemoteConfigProvider are the same instance, not two copies.
            Assert.Same(services.OfType<FirebaseRemoteConfigProvider>().Single(), container.Resolve<IRemoteConfigProvider>());

            // Once Firebase has answered on its worker thread, the senders drain their queues one event per frame.
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The 5 s limit bounds the wait, so a fetch that never completes fails the later
            // asserts instead of hanging the test.
            while (!container.Resolve<RemoteConfigKeeper>().IsFetchComplete && watch.ElapsedMilliseconds < 5000)
                Engine.Step();
            Engine.Run(0.5f);
            var listener = container.Resolve<AnalyticsEventListener>();
            var first = ScriptableObject.CreateInstance<AnalyticEvent>().With("eventName", "first");
            var second = ScriptableObject.CreateInstance<AnalyticEvent>().With("eventName", "second");
            listener.SendEvent(first);
            listener.SendEvent(second);
            // Both events were sent in the same frame, yet after one step only the first has been
            // logged.
            Engine.Step();
            Assert.True(Logged("Firebase Analytics: event first"));
            Assert.False(Logged("Firebase Analytics: event second"));
            Engine.Step();
            Assert.True(Logged("Firebase Analytics: event second"));
        }

        [Fact]
        public void ACopiedPrefabWithZenAutoInjecterGetsItsInjectField()
        {
            var scene = GameScene.Load(1);
            var commands = new Commands(scene, _ => { });
            Engine.Step();

            commands.Click("Play");

            var copy = Object.FindObjectOfType<GameFieldController>();
            Assert.NotNull(copy.Get("levelSwitcher"));
            // The field must hold the container's own instance, not merely some non-null
            // LevelSwitcher.
            Assert.Same(scene.SceneContext.Container.Resolve<LevelSwitcher>(), copy.Get("levelSwitcher"));
        }
    }
}

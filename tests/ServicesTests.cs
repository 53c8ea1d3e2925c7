/*
 * Tests privacy consent for analytics, remote config readiness, the Facebook module and
 * development mode against a loaded scene, mostly by checking the log through Logged. Load waits
 * for the remote config fetch before a test acts. PlayUntilGameOver arranges a game that reaches
 * GameOver within 1.5 s. Some tests change process-wide state: Application.dataPath,
 * AppConstants.DevelopmentMode and AppFilesManager's cached debug-file answer. Dispose resets each
 * of these after the base cleanup, so one test's setting does not carry into the next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CoreModule.Analytics.FacebookPlugin;
using CoreModule.Analytics.PrivacyPolicy;
using Example;
using SharedModule.ApplicationUtils;
using SharedModule.RemoteConfig;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Analytics, remote config, Facebook and the development mode, as the scene joins them.
    /// </summary>
    public class ServicesTests : EngineFixture
    {
        /// <summary>
        /// Captured when the fixture is constructed, before a test points dataPath at its own
        /// folder, so that Dispose can restore it.
        /// </summary>
        private readonly string defaultDataPath = Application.dataPath;

        public override void Dispose()
        {
            base.Dispose();
            Application.dataPath = defaultDataPath;
            AppConstants.DevelopmentMode = false;
            ForgetDebugFileCheck();
        }

        /// <summary>
        /// AppFilesManager answers its debug-file check once per process; a test starts the program afresh.
        /// </summary>
        private static void ForgetDebugFileCheck() =>
            typeof(AppFilesManager).GetField("debugFileOnce", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

        /// <summary>
        /// Loads the scene and runs frames until Firebase has answered on its worker thread (at most 5 s).
        /// </summary>
        private static Commands Load()
        {
            var commands = new Commands(GameScene.Load(1), _ => { });
            var keeper = commands.Scene.SceneContext.Container.Resolve<RemoteConfigKeeper>();
            var watch = Stopwatch.StartNew();
            // The do-while steps at least one frame, even if the fetch is already complete.
            do
                Engine.Step();
            while (!keeper.IsFetchComplete && watch.Elapsed < TimeSpan.FromSeconds(5));
            return commands;
        }

        /// <summary>
        /// Plays a game that ends at once: an enemy waits on the path of the first bullet of a handler dropped in the middle.
        /// </summary>
        private static void PlayUntilGameOver(Commands commands)
        {
            commands.Click("Play");
            var handler = (ActionHandlerGUI)Object.FindObjectOfType<ActionHandlerGUIController>().Get("actionHandlerGUI");
            var enemies = Object.FindObjectOfType<EnemiesController>().Enemies;
            // The first enemy is put 2 units from the centre along the handler's first bullet
            // direction. The second goes near a corner, and every enemy is stopped so it stays
            // where it was placed.
            enemies[0].transform.position = 2 * FieldPointsHelper.GetDirection(handler.ActionHandlerItemInfo.FirstBulletDirection);
            enemies[1].transform.position = new Vector2(3.5f, 3.5f);
            enemies.ForEach(x => x.GetComponent<Rigidbody2D>().velocity = Vector2.zero);
            // Converts a point just off the field's centre to screen coordinates through the game
            // camera, so the handler is dropped there.
            commands.Drag(commands.Scene.GameCamera.WorldToScreenPoint(new Vector2(-0.05f, -0.05f)));
            Engine.Run(1.5f);
            Assert.Equal(ScreenTypes.GameOver, commands.Scene.GUIManager.ActiveScreen.ScreenType);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void GameEventsReachFirebaseAndFacebookOnlyWithPrivacyConsent(bool isConsent)
        {
            // 1 stands for consent and 0 for refusal; the value is stored before the scene loads.
            PlayerPrefs.SetInt("#TestedValue", isConsent ? 1 : 0);
            var commands = Load();

            PlayUntilGameOver(commands);
            Engine.Run(0.5f);

            Assert.Equal(isConsent, Logged("Firebase Analytics: event game_over (level = 1)"));
            Assert.Equal(isConsent, Logged("Facebook: event game_over (level = 1)"));
            // These prefix checks show that without consent no event at all reaches either
            // service, not just game_over.
            Assert.Equal(isConsent, Logged("Firebase Analytics: event"));
            Assert.Equal(isConsent, Logged("Facebook: event"));
        }

        [Fact]
        public void GameStartedCarriesTheLevelThatStarts()
        {
            PlayerPrefs.SetInt("#TestedValue", 1);
            var commands = Load();

            commands.Click("Play");
            Engine.Run(0.5f);

            Assert.True(Logged("Firebase Analytics: event game_started (level = 1)"));
        }

        [Fact]
        public void RemoteConfigAnswersItsDefaultsOnlyOnceTheFetchIsReady()
        {
            var scene = GameScene.Load(1);
            var keeper = scene.SceneContext.Container.Resolve<RemoteConfigKeeper>();
            var isReady = false;
            keeper.Subscribe(() => isReady = true);

            // Before the fetch is ready, the keeper answers empty and false, even for keys that
            // have defaults.
            Assert.Equal(string.Empty, keeper.GetStringValues("share_title"));
            Assert.False(keeper.GetBoolValues("rate_us_enabled"));

            var watch = Stopwatch.StartNew();
            while (!isReady && watch.Elapsed < TimeSpan.FromSeconds(5))
                Engine.Step();

            Assert.True(isReady);
            Assert.True(keeper.IsFetchComplete);
            Assert.Equal("Can you beat my score?", keeper.GetStringValues("share_title"));
            Assert.True(keeper.GetBoolValues("rate_us_enabled"));
            // Reading a string key as a bool gives false.
            Assert.False(keeper.GetBoolValues("share_title"));
        }

        [Fact]
        public void FacebookLoginIsCancelledAndShareLinkSucceeds()
        {
            var module = GameScene.Load(1).SceneContext.Container.Resolve<FacebookModule>();
            bool? isLoggedIn = null;
            bool? isShared = null;

            module.Login(x => isLoggedIn = x);
            module.ShareLink("https://example.com/app", "title", "description", x => isShared = x);

            // Both callbacks have already run by the time the calls return: login reports false
            // and sharing reports true.
            Assert.False(isLoggedIn);
            Assert.True(isShared);
            Assert.True(Logged("Facebook: share link https://example.com/app (title \"title\", description \"description\")"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DevelopmentModeFollowsTheDebugFileAtStart(bool isFilePresent)
        {
            Application.dataPath = Path.Combine(DataFolder, "Assets");
            var bundles = Path.Combine(Application.dataPath, "Bundles", "Content", "Android", "Bundles");
            Directory.CreateDirectory(bundles);
            if (isFilePresent)
                File.WriteAllText(Path.Combine(bundles, "debugFile.txt"), "debug");
            // Without clearing the cached answer, a check made earlier in the process would be
            // reused and the new file ignored.
            ForgetDebugFileCheck();

            Load();

            Assert.Equal(isFilePresent, AppConstants.DevelopmentMode);
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("", false)]
        [InlineData("debug", true)]
        public void TheAndroidDebugFileCheckNeedsAFileWithText(string text, bool expected)
        {
            Application.dataPath = Path.Combine(DataFolder, "Assets");
            var bundles = Path.Combine(Application.dataPath, "Bundles", "Content", "Android", "Bundles");
            Directory.CreateDirectory(bundles);
            // null writes no file at all, unlike "", which writes an empty file; both expect
            // false.
            if (text != null)
                File.WriteAllText(Path.Combine(bundles, "debugFile.txt"), text);
            bool? answer = null;

            // The check is a coroutine, so it needs a MonoBehaviour host and 0.1 s of frames
            // before it reports.
            new GameObject("Helper").AddComponent<CoroutineHelper>()
                .StartCoroutine(AppFilesManager.ICheckDevelopmentModeAndroid(x => answer = x));
            Engine.Run(0.1f);

            Assert.Equal(expected, answer);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheListenerLogsEventParametersOnlyInDevelopmentMode(bool isDevelopment)
        {
            var commands = Load();
            // Set after Load so that it overrides whatever start-up decided, before Play sends
            // game_screen_shown.
            AppConstants.DevelopmentMode = isDevelopment;

            commands.Click("Play");

            Assert.Equal(isDevelopment, Logged("Debug parameters: </color> Event : game_screen_shown"));
        }
    }
}

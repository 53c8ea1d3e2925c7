/*
 * Builds the game scene in code the way the engine would load it, then activates it so the first
 * frame shows the Home screen. Load resets the engine, optionally seeds the random generator, and
 * runs Build, which creates prefab templates under an inactive holder, wires GameController,
 * GUIManager and MainFlowController through chained With calls that each name a field, and
 * registers every screen and popup under a Resources path. The analytic events made along the way
 * are gathered in one list that the SceneContext installers receive, so the context is built last.
 * The context and the scene root stay inactive until all wiring is done.
 */
using System.Collections.Generic;
using CoreModule.Analytics.FacebookPlugin.DI;
using CoreModule.Analytics.FireBasePlugin.DI;
using CoreModule.Analytics.Installer;
using CoreModule.Analytics.PrivacyPolicy;
using CoreModule.Analytics.PrivacyPolicy.DI;
using CoreModule.Audio;
using CoreModule.FirebasePlugin.DI;
using CoreModule.RemoteConfig.FirebasePlugin.DI;
using CoreModule.VibrationPlugin;
using SharedModule.Analytics;
using SharedModule.ApplicationUtils;
using SharedModule.RemoteConfig;
using SharedModule.RemoteConfig.DI;
using SpriteArea;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static Example.SceneTools;

namespace Example
{
    /// <summary>
    /// The game's scene as the engine would load it: cameras, the SceneContext with the game's and the modules'
    /// installers, GameController with its prefabs and settings, MainFlowController, and the GUI manager with its
    /// screens and popups registered for Resources.Load.
    /// </summary>
    public class GameScene
    {
        /// <summary>
        /// Layer indices; masks below are built as 1 &lt;&lt; layer, and 5 is the engine's built-in
        /// UI layer.
        /// </summary>
        public const int FieldLayer = 8;
        public const int EdgeLayer = 9;
        public const int TrailLayer = 10;
        public const int EnemyLayer = 11;
        public const int UILayer = 5;

        /// <summary>
        /// Filled by Event and handed whole to the analytics settings in BuildSceneContext.
        /// </summary>
        private readonly List<AnalyticEvent> analyticEvents = new List<AnalyticEvent>();
        /// <summary>
        /// Parent of all templates; inactive, so templates do not run until instantiated elsewhere.
        /// </summary>
        private Transform prefabs;
        /// <summary>
        /// Needed by RegisterScreensAndPopups, whose buttons bind its methods.
        /// </summary>
        private MainFlowController mainFlowController;
        /// <summary>
        /// One parameter shared by the three game events and the LevelController settings.
        /// </summary>
        private AnalyticEventIntParam levelNumberParam;

        public SceneContext SceneContext { get; private set; }
        public GUIManagerBase GUIManager { get; private set; }
        public Camera GameCamera { get; private set; }
        public GameController GameController { get; private set; }
        public GameSettings GameSettings { get; private set; }
        public Level Level { get; private set; }

        /// <summary>
        /// Loads the scene into an emptied engine; the first frame then shows the Home screen.
        /// </summary>
        public static GameScene Load(int? seed = null)
        {
            // Reset first, so seeding happens on an empty engine and a given seed gives repeatable
            // random values.
            Engine.Reset();
            if (seed.HasValue)
                UnityEngine.Random.InitState(seed.Value);
            var scene = new GameScene();
            scene.Build();
            return scene;
        }

        private void Build()
        {
            var holder = new GameObject("Prefabs");
            // Deactivated before any template is added, so no template component wakes while being
            // built.
            holder.SetActive(false);
            prefabs = holder.transform;

            var contextObject = new GameObject("SceneContext");
            // Both stay inactive through the whole build; they are switched on only at the end, in
            // a set order.
            contextObject.SetActive(false);
            var root = new GameObject("Scene");
            root.SetActive(false);

            // Created before any event, since the game events take it as their parameter.
            levelNumberParam = Param("level");
            // GameFieldCamera with target size 10 and a 16:9 target aspect; its Camera is kept for
            // screen conversions.
            GameCamera = Node("GameFieldCamera", root.transform, new Vector3(0, 0, -10)).AddComponent<GameFieldCamera>()
                .With("targetSize", 10f).With("targetAspect", 16f / 9f).GetComponent<Camera>();
            // Centered on the screen with half the screen height as orthographic size, so the GUI
            // positions below, given in pixels, fall on the screen.
            var guiCamera = Node("GUICamera", root.transform, new Vector3(Screen.width / 2f, Screen.height / 2f, -10)).AddComponent<Camera>();
            guiCamera.orthographicSize = Screen.height / 2f;

            GameSettings = BuildGameSettings();
            // The level asks for 40 percent to complete and two enemies at speed 2.5.
            Level = Asset<Level>("Level")
                .With("fieldPointsControllerLevelParameters", new FieldPointsController.LevelParameters().With("percentsToComplete", 40))
                .With("enemiesControllerLevelParameters", new EnemiesController.LevelParameters().With("enemiesCount", 2).With("enemiesSpeed", 2.5f));

            // The two prefab builders run inside this chain before the first Event call, so
            // game_started becomes the first entry of analyticEvents.
            GameController = Node("GameController", root.transform).AddComponent<GameController>()
                .With("gamefieldCamera", GameCamera)
                .With("actionHandlersControllerPrefab", BuildActionHandlersController())
                .With("gameFieldControllerPrefab", BuildGameFieldController())
                .With("gameSettings", GameSettings)
                .With("level", Level)
                .With("gameOverVibrationType", VibrationType.Failed)
                .With("millisecondsVibrationForAndroid", 200)
                .With("gameStartedEvent", Event("game_started", levelNumberParam))
                .With("gameOverEvent", Event("game_over", levelNumberParam))
                .With("gameBreakedEvent", Event("game_broken_off", levelNumberParam));

            // Built before MainFlowController, which takes it as a field.
            GUIManager = BuildGUIManager(root.transform, guiCamera);
            // Must exist before RegisterScreensAndPopups, which binds button listeners to its
            // methods.
            mainFlowController = Node("MainFlowController", root.transform).AddComponent<MainFlowController>()
                .With("guiManager", GUIManager)
                .With("gameController", GameController);
            // Adds the window show events and rate-us events to analyticEvents, so it must run
            // before BuildSceneContext.
            RegisterScreensAndPopups();

            // Built last because it reads the complete analyticEvents list.
            BuildSceneContext(contextObject);

            // The context wakes first and injects the scene, as its execution order makes it do in the engine.
            contextObject.SetActive(true);
            root.SetActive(true);
        }

        /// <summary>
        /// The asset's name doubles as the parameter name it reports.
        /// </summary>
        private AnalyticEventIntParam Param(string name)
        {
            var param = Asset<AnalyticEventIntParam>(name);
            param.NameParameter = name;
            return param;
        }

        /// <summary>
        /// Every event passes through here, so every event reaches the analytics settings.
        /// </summary>
        private AnalyticEvent Event(string eventName, params AnalyticEventParam[] parameters)
        {
            // The asset is named after the event and also stores that name as eventName.
            var analyticEvent = Asset<AnalyticEvent>(eventName).With("eventName", eventName);
            analyticEvent.SetupParameters(parameters);
            analyticEvents.Add(analyticEvent);
            return analyticEvent;
        }

        private void BuildSceneContext(GameObject contextObject)
        {
            // Sits on the context object and is passed to GameInstaller.
            var coroutineHelper = contextObject.AddComponent<CoroutineHelper>();
            var gameInstaller = contextObject.AddComponent<GameInstaller>()
                .With("levelSwitcherSettings", new LevelSwitcher.Settings())
                .With("levelControllerSettings", new LevelController.Settings().With("levelNumberParam", levelNumberParam))
                .With("coroutineHelper", coroutineHelper);

            var linkCollector = Asset<LinkCollector>("PrivacyPolicyLinkCollector")
                .With("termsAndConditionsLink", "https://example.com/terms")
                .With("privacyPolicyLink", "https://example.com/privacy")
                .With("licenseLink", "https://example.com/license")
                .With("unsubscribeLink", "https://example.com/unsubscribe")
                .With("sharingAppLink", "https://example.com/app");
            // Default remote config values: a share title and a rate-us switch held as text.
            var remoteConfigSettings = new RemoteConfigKeeper.Settings
            {
                valuesList = new List<RemoteConfigKeeper.Settings.Container>
                {
                    new RemoteConfigKeeper.Settings.Container { Key = "share_title", Value = "Can you beat my score?" },
                    new RemoteConfigKeeper.Settings.Container { Key = "rate_us_enabled", Value = "true" }
                }
            };

            // One MonoInstaller and four ScriptableObjectInstallers.
            var context = contextObject.AddComponent<SceneContext>();
            context.Installers = new List<MonoInstaller> { gameInstaller };
            context.ScriptableObjectInstallers = new List<ScriptableObjectInstaller>
            {
                Asset<AnalyticInstaller>("AnalyticInstaller")
                    .With("isEnableFireBase", true)
                    .With("fireBaseInstaller", Asset<FirebaseInstaller>("FirebaseInstaller"))
                    .With("isEnableFacebook", true)
                    .With("facebookInstaller", Asset<FacebookInstaller>("FacebookInstaller"))
                    .With("settings", new AnalyticsManager.Settings().With("analyticEvents", analyticEvents))
                    .With("lookingEvent", analyticEvents[0]),
                Asset<PrivacyPolicyInstaller>("PrivacyPolicyInstaller").With("linkCollector", linkCollector),
                Asset<FirebaseAppInstaller>("FirebaseAppInstaller"),
                Asset<RemoteConfigInstaller>("RemoteConfigInstaller")
                    .With("providerInstaller", Asset<FirebaseRemoteConfigInstaller>("FirebaseRemoteConfigInstaller").With("settings", remoteConfigSettings))
            };
            // Set only after the installer lists are complete.
            SceneContext = context;
        }

        private GameSettings BuildGameSettings()
        {
            // Bullets look for edges on EdgeLayer only, and draw trails 0.08 wide.
            var actionHandlerSettings = new ActionHandler.Settings()
                .With("actionBulletSettings", new ActionBullet.Settings().With("edgeLayerMask", (LayerMask)(1 << EdgeLayer)).With("trailWidth", 0.08f))
                .With("actionHandlerColor", Color.yellow);
            var fieldSettings = new GameFieldController.Settings()
                .With("gameFieldSettings", new GameField.Settings())
                .With("fieldPointsControllerSettings", new FieldPointsController.Settings())
                .With("gameFieldBackgroundSettings", new GameFieldBackground.Settings().With("alpha", 0.3f))
                .With("gameFieldBorderLineSettings", new GameFieldBorderLine.Settings().With("lineColor", Color.white).With("lineWidth", 0.1f));
            // distanceToFullShift 100 and shiftY 80 are the values Commands.Drag compensates for;
            // handlers are hit on the UI layer and activate over FieldLayer.
            return Asset<GameSettings>("Game")
                .With("actionHandlersControllerSettings", new ActionHandlersController.Settings()
                    .With("actionHandlerSettings", actionHandlerSettings)
                    .With("distanceToFullShift", 100f)
                    .With("shiftY", 80f)
                    .With("actionHandlerMask", (LayerMask)(1 << UILayer))
                    .With("activateHandleraLayerMask", (LayerMask)(1 << FieldLayer)))
                .With("gameFieldControllerSettings", fieldSettings)
                .With("gameFieldBorderLineSettings", fieldSettings.GameFieldBorderLineSettings);
        }

        /// <summary>
        /// A child node with an AudioSource and a generated clip of 4410 samples, mono at 44100 Hz,
        /// which is one tenth of a second.
        /// </summary>
        private EffectSound Sound(Transform parent, string clipName)
        {
            var gameObject = Node(clipName + "Sound", parent);
            return gameObject.AddComponent<EffectSound>()
                .With("audioSource", gameObject.AddComponent<AudioSource>())
                .With("clip", AudioClip.Create(clipName, 4410, 1, 44100, false));
        }

        private ActionHandlersController BuildActionHandlersController()
        {
            // Four direction pairs to draw handlers from.
            var items = new List<ActionHandlerItem>
            {
                Item(BulletDirection.Up, BulletDirection.Down),
                Item(BulletDirection.Left, BulletDirection.Right),
                Item(BulletDirection.Up, BulletDirection.Right),
                Item(BulletDirection.Down, BulletDirection.Left)
            };
            var gameObject = Node("ActionHandlersController", prefabs);
            // Added so instances of this template receive injection when instantiated.
            gameObject.AddComponent<ZenAutoInjecter>();
            return gameObject.AddComponent<ActionHandlersController>()
                .With("actionHandlerPrefab", BuildActionHandler())
                .With("actionHandlerItems", items)
                .With("putEffectSound", Sound(gameObject.transform, "put"));
        }

        /// <summary>
        /// The asset is named by joining both directions, for example "UpDown".
        /// </summary>
        private static ActionHandlerItem Item(BulletDirection first, BulletDirection second) =>
            Asset<ActionHandlerItem>($"{first}{second}").With("firstBulletDirection", first).With("secondBulletDirection", second);

        private ActionHandler BuildActionHandler()
        {
            var gameObject = Node("ActionHandler", prefabs);
            gameObject.AddComponent<ZenAutoInjecter>();
            var sticksObject = Node("Sticks", gameObject.transform);
            var sticks = new List<StickInfoSprite>();
            // One stick per direction, placed 0.2 units from the center along it.
            foreach (var direction in new[] { BulletDirection.Up, BulletDirection.Left, BulletDirection.Down, BulletDirection.Right })
            {
                var stick = Node("Stick" + direction, sticksObject.transform, (Vector3)FieldPointsHelper.GetDirection(direction) * 0.2f);
                sticks.Add(new StickInfoSprite { direction = direction, SpriteRenderer = SpriteRendererOf(stick, "stick", 8, 20) });
            }
            var sticksComponent = sticksObject.AddComponent<ActionHandlerSticks>()
                .With("isUI", false)
                .With("stickInfos", sticks)
                .With("center", SpriteRendererOf(Node("Center", sticksObject.transform), "center", 20, 20));

            return gameObject.AddComponent<ActionHandler>()
                .With("spriteRenderer", SpriteRendererOf(gameObject, "handler", 30, 30))
                .With("actionBulletPrefab", BuildActionBullet())
                .With("actionHandlerSticks", sticksComponent)
                .With("handlerEndWorkVibration", VibrationType.ImpactMedium)
                .With("cutAreaEffectSound", Sound(gameObject.transform, "cut"))
                .With("millisecondsVibrationForAndroid", 40);
        }

        private ActionBullet BuildActionBullet()
        {
            // The bullet and its trail sit on TrailLayer.
            var gameObject = Node("ActionBullet", prefabs, TrailLayer);
            SpriteRendererOf(gameObject, "bullet", 10, 10);
            var body = gameObject.AddComponent<Rigidbody2D>();
            // Kinematic, so the body moves only where its code sets it.
            body.isKinematic = true;
            gameObject.AddComponent<RigitBodyPauseStopper>();
            var trailObject = Node("Trail", gameObject.transform, TrailLayer);
            SpriteRendererOf(trailObject, "trail", 100, 100);
            // A trigger, so the trail reports overlaps without pushing anything.
            trailObject.AddComponent<BoxCollider2D>().isTrigger = true;
            return gameObject.AddComponent<ActionBullet>()
                .With("bulletRigidbody", body)
                .With("trail", trailObject.AddComponent<ActionBulletTrail>());
        }

        /// <summary>
        /// Adds a SpriteRenderer showing a blank sprite of the given size and returns it.
        /// </summary>
        private static SpriteRenderer SpriteRendererOf(GameObject gameObject, string spriteName, int width, int height)
        {
            var spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = BlankSprite(spriteName, width, height);
            return spriteRenderer;
        }

        private GameFieldController BuildGameFieldController()
        {
            // The field is on FieldLayer with a trigger polygon collider, the layer handlers
            // activate over.
            var fieldObject = Node("GameField", prefabs, FieldLayer);
            var polygon = fieldObject.AddComponent<PolygonCollider2D>();
            polygon.isTrigger = true;
            var gameField = fieldObject.AddComponent<GameField>()
                .With("spriteRenderer", SpriteRendererOf(fieldObject, "field", 1000, 1000))
                .With("gameFieldCollider", fieldObject.AddComponent<GameFieldCollider>().With("polygonCollider2D", polygon));

            // The edge sits on EdgeLayer, the layer bullets and field points test against.
            var edgeObject = Node("GameFieldEdgeCollider", prefabs, EdgeLayer);
            var edge = edgeObject.AddComponent<GameFieldEdgeCollider>().With("edgeCollider", edgeObject.AddComponent<EdgeCollider2D>());

            var pointsController = Node("FieldPointsController", prefabs).AddComponent<FieldPointsController>()
                .With("fieldPointPrefab", Node("FieldPoint", prefabs).AddComponent<FieldPoint>())
                .With("edgeLayerMask", (LayerMask)(1 << EdgeLayer));

            // Enemy balls are on their own layer with a dynamic body and a 0.15 radius circle.
            var enemyObject = Node("EnemyBall", prefabs, EnemyLayer);
            SpriteRendererOf(enemyObject, "enemy", 30, 30);
            var enemyBody = enemyObject.AddComponent<Rigidbody2D>();
            enemyObject.AddComponent<CircleCollider2D>().radius = 0.15f;
            // Unlike the bullet's stopper, this one also reacts to level switches.
            enemyObject.AddComponent<RigitBodyPauseStopper>().With("isReactForLevelSwitch", true);
            var enemies = Node("EnemiesController", prefabs).AddComponent<EnemiesController>()
                .With("enemyBallPrefab", enemyObject.AddComponent<EnemyBall>().With("enemyRigitbody", enemyBody));

            var backgroundObject = Node("GameFieldBackground", prefabs);
            var background = backgroundObject.AddComponent<GameFieldBackground>()
                .With("spriteRenderer", SpriteRendererOf(backgroundObject, "background", 1000, 1000));
            var borderObject = Node("GameFieldBorderLine", prefabs);
            var border = borderObject.AddComponent<GameFieldBorderLine>()
                .With("spriteRenderer", SpriteRendererOf(borderObject, "border", 1200, 1200));

            var controllerObject = Node("GameFieldController", prefabs);
            // The field controller template also gets injection on instantiation.
            controllerObject.AddComponent<ZenAutoInjecter>();
            return controllerObject.AddComponent<GameFieldController>()
                .With("gameFieldPrefab", gameField)
                .With("gameFieldEdgeColliderPrefab", edge)
                .With("fieldPointsControllerPrefab", pointsController)
                .With("enemiesControllerPrefab", enemies)
                .With("gameFieldBackgroundPrefab", background)
                .With("gameFieldBorderLinePrefab", border);
        }

        /// <summary>
        /// Three screens and two popups, each found by its resource name; screens and popups get
        /// separate parents.
        /// </summary>
        private GUIManagerBase BuildGUIManager(Transform root, Camera guiCamera)
        {
            var managerObject = Node("GUIManager", root);
            return managerObject.AddComponent<GUIManagerBase>()
                .With("screenPrefabInfos", new List<ScreenPrefabInfo>
                {
                    ScreenInfo(ScreenTypes.Home, "Home"),
                    ScreenInfo(ScreenTypes.Game, "Game"),
                    ScreenInfo(ScreenTypes.GameOver, "GameOver")
                })
                .With("screensParent", Node("Screens", managerObject.transform, 0, true).transform)
                .With("popupPrefabInfos", new List<PopupPrefabInfo>
                {
                    new PopupPrefabInfo { PopupTypes = PopupTypes.Settings }.With("resourceName", "Settings"),
                    new PopupPrefabInfo { PopupTypes = PopupTypes.RateUs }.With("resourceName", "RateUs")
                })
                .With("popupsParent", Node("Popups", managerObject.transform, 0, true).transform)
                .With("guiCamera", guiCamera);
        }

        private static ScreenPrefabInfo ScreenInfo(ScreenTypes type, string resourceName) =>
            new ScreenPrefabInfo { ScreenTypes = type }.With("resourceName", resourceName);

        /// <summary>
        /// Each window is built under the inactive holder and registered at GUI/Screens/ or
        /// GUI/Popups/ plus the resource name used in BuildGUIManager.
        /// </summary>
        private void RegisterScreensAndPopups()
        {
            var home = Window<BaseGUIScreen>("Home", "home_screen_shown").With("screenType", ScreenTypes.Home);
            Label(home.transform, "Title", "Cut the field, dodge the balls", new Vector2(540, 1500));
            // Persistent listeners are stored on the button's onClick, so instantiated copies of
            // the window keep them.
            UnityEventTools.AddPersistentListener(ButtonOn(home.transform, "Play", new Vector2(540, 900)).onClick, mainFlowController.PlayGame);
            UnityEventTools.AddPersistentListener(ButtonOn(home.transform, "Settings", new Vector2(540, 700)).onClick, mainFlowController.ShowSettingsFromHome);
            Resources.Register("GUI/Screens/Home", home);

            var game = Window<BaseGUIScreen>("Game", "game_screen_shown").With("screenType", ScreenTypes.Game);
            UnityEventTools.AddPersistentListener(ButtonOn(game.transform, "Settings", new Vector2(980, 1820)).onClick, mainFlowController.ShowSettingsFromGame);
            // The Image is a child named Fill; ProgressBar sits on its parent and reads it as
            // fillImage, which Commands.Show prints.
            var fill = Node("Fill", Node("ProgressBar", game.transform, new Vector3(540, 1700), 0, true).transform, 0, true).AddComponent<Image>();
            fill.transform.parent.gameObject.AddComponent<ProgressBar>().With("fillImage", fill);
            // Handed to the handler controller as handlerStartPlace.
            var startPlace = Node("HandlerStartPlace", game.transform, new Vector3(540, 250), 0, true);
            // The controller on the game screen is the one Commands.OfferedHandler looks for.
            game.gameObject.AddComponent<ActionHandlerGUIController>()
                .With("actionHandlerGUIPrefab", BuildActionHandlerGUI())
                .With("handlerStartPlace", startPlace.transform)
                .With("gameSettings", GameSettings)
                .With("guiControl", game);
            Resources.Register("GUI/Screens/Game", game);

            var gameOver = Window<GameOverScreen>("GameOver", "game_over_screen_shown").With("screenType", ScreenTypes.GameOver);
            var score = Label(gameOver.transform, "ScoreLabel", "Score:", new Vector2(540, 1300));
            // The same label is passed as bestScoreLabel to the CurrentScoreLabel on its own
            // object.
            score.gameObject.AddComponent<CurrentScoreLabel>().With("bestScoreLabel", score);
            gameOver.With("playButton", ButtonOn(gameOver.transform, "Play", new Vector2(540, 900)))
                .With("toMainMenu", ButtonOn(gameOver.transform, "ToMainMenu", new Vector2(540, 700)))
                .With("shareButton", ButtonOn(gameOver.transform, "Share", new Vector2(540, 500)));
            Resources.Register("GUI/Screens/GameOver", gameOver);

            var settings = Window<SettingsPopup>("Settings", "settings_popup_shown").With("popupType", PopupTypes.Settings);
            // A touch blocker node inside the popup; Commands.Click limits its search to the
            // popup's buttons while one is shown.
            Node("TouchBlocker", settings.transform, 0, true).AddComponent<PopupTouchBlocker>();
            var continueButton = ButtonOn(settings.transform, "Continue", new Vector2(540, 1100));
            var restartButton = ButtonOn(settings.transform, "Restart", new Vector2(540, 950));
            // Continue and Restart are listed as objects not shown at the menu.
            settings.With("continueButton", continueButton)
                .With("restartButton", restartButton)
                .With("backButton", ButtonOn(settings.transform, "Back", new Vector2(540, 500)))
                .With("buttonsGrid", settings.gameObject.AddComponent<ButtonsGrid>()
                    .With("objectNotShowingAtMenu", new List<GameObject> { continueButton.gameObject, restartButton.gameObject }));
            // Two switches on the popup, one for sounds, one for vibration.
            Switch(settings.transform, "Sounds", SwitchButtonType.Sounds, new Vector2(540, 800));
            Switch(settings.transform, "Vibration", SwitchButtonType.Vibration, new Vector2(540, 650));
            Resources.Register("GUI/Popups/Settings", settings);

            // One stars parameter shared by both rate-us events and the StarsController.
            var countStars = Param("stars");
            var rateUs = Window<RateUsPopup>("RateUs", "rate_us_popup_shown").With("popupType", PopupTypes.RateUs);
            Label(rateUs.transform, "Question", "Do you like the game?", new Vector2(540, 1200));
            // The star template lives under the inactive holder, not inside the popup.
            var starObject = Node("Star", prefabs, 0, true);
            var starButton = starObject.AddComponent<Button>();
            var star = starObject.AddComponent<Star>()
                .With("image", starObject.AddComponent<Image>())
                .With("starButton", starButton)
                .With("startSprite", BlankSprite("star_empty", 64, 64))
                .With("choosedSprite", BlankSprite("star_full", 64, 64));
            rateUs.gameObject.AddComponent<StarsController>()
                .With("cancelRatigEvent", Event("rate_us_cancel", countStars))
                .With("tapOnStarEvent", Event("rate_us_star", countStars))
                .With("countStars", countStars)
                .With("backButton", ButtonOn(rateUs.transform, "Cancel", new Vector2(540, 700)))
                .With("starPrefab", star)
                .With("starsParent", Node("Stars", rateUs.transform, new Vector3(540, 1000), 0, true).transform);
            Resources.Register("GUI/Popups/RateUs", rateUs);
        }

        /// <summary>
        /// Every window gets a Canvas and a CanvasGroup, the group Commands.Click checks, and a
        /// show event recorded in analyticEvents.
        /// </summary>
        private T Window<T>(string name, string showEventName) where T : BaseGUIControl
        {
            var gameObject = Node(name, prefabs, UILayer, true);
            gameObject.AddComponent<Canvas>();
            gameObject.AddComponent<CanvasGroup>();
            var window = gameObject.AddComponent<T>().With("showEvent", Event(showEventName));
            gameObject.AddComponent<GUICanvasesResolver>();
            return window;
        }

        /// <summary>
        /// The node name is the name Commands.Click matches; the Image gives the button a graphic.
        /// </summary>
        private static Button ButtonOn(Transform parent, string name, Vector2 position)
        {
            var gameObject = Node(name, parent, new Vector3(position.x, position.y), UILayer, true);
            gameObject.AddComponent<Image>();
            return gameObject.AddComponent<Button>();
        }

        /// <summary>
        /// Places a named text label at a pixel position on the UI layer.
        /// </summary>
        private static TextMeshProUGUI Label(Transform parent, string name, string text, Vector2 position)
        {
            var label = Node(name, parent, new Vector3(position.x, position.y), UILayer, true).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        private static void Switch(Transform parent, string name, SwitchButtonType type, Vector2 position)
        {
            // The switch label starts with empty text, so Show leaves it out until something fills
            // it.
            var button = ButtonOn(parent, name, position);
            button.gameObject.AddComponent<SwitchSettingsButton>()
                .With("switchButtonType", type)
                .With("button", button)
                .With("switchLabel", Label(button.transform, name + "Label", string.Empty, Vector2.zero))
                .With("iconImage", button.GetComponent<Image>())
                .With("onSprite", BlankSprite(name + "_on", 64, 64))
                .With("offSprite", BlankSprite(name + "_off", 64, 64));
        }

        /// <summary>
        /// The handler offered on the game screen: a 90 px circle collider for touches, sticks 40
        /// px out along each direction under a Rotation node, and a hint label 110 px below.
        /// </summary>
        private ActionHandlerGUI BuildActionHandlerGUI()
        {
            var gameObject = Node("ActionHandlerGUI", prefabs, UILayer, true);
            gameObject.AddComponent<CircleCollider2D>().radius = 90f;
            var rotation = Node("Rotation", gameObject.transform, UILayer, true);
            var sticksObject = Node("Sticks", rotation.transform, UILayer, true);
            var sticks = new List<StickInfoUI>();
            foreach (var direction in new[] { BulletDirection.Up, BulletDirection.Left, BulletDirection.Down, BulletDirection.Right })
            {
                var stick = Node("Stick" + direction, sticksObject.transform, (Vector3)FieldPointsHelper.GetDirection(direction) * 40f, UILayer, true);
                sticks.Add(new StickInfoUI { direction = direction, Graphic = stick.AddComponent<Image>() });
            }
            var sticksComponent = sticksObject.AddComponent<ActionHandlerSticks>()
                .With("isUI", true)
                .With("stickInfosUI", sticks);
            var tapToRotate = Label(gameObject.transform, "TapToRotate", "Tap to rotate", new Vector2(0, -110));
            return gameObject.AddComponent<ActionHandlerGUI>()
                .With("actionHandlerSticks", sticksComponent)
                .With("rotationTransform", rotation.transform)
                .With("rotationImage", Node("RotationIcon", gameObject.transform, UILayer, true).AddComponent<Image>())
                .With("rotationImageAlpha", 0.6f)
                .With("image", gameObject.AddComponent<Image>())
                .With("canvasGroup", gameObject.AddComponent<CanvasGroup>())
                .With("rectTransform", gameObject.transform)
                .With("tapToRotate", tapToRotate);
        }
    }
}

using CoreModule.VibrationPlugin.DI;
using SharedModule.ApplicationUtils;
using UnityEngine;
using Zenject;

/// <summary>
/// Binds the game's own services that the [Inject] members and constructors need.
/// </summary>
public class GameInstaller : MonoInstaller
{
    [SerializeField] private LevelSwitcher.Settings levelSwitcherSettings;
    [SerializeField] private LevelController.Settings levelControllerSettings;
    [SerializeField] private CoroutineHelper coroutineHelper;

    public override void InstallBindings()
    {
        CheckDevelopmentMode();

        Container.BindInstance(levelSwitcherSettings);
        Container.BindInterfacesAndSelfTo<LevelSwitcher>().AsSingle();
        Container.BindInstance(levelControllerSettings);
        // Injected nowhere, so it is created at start to follow the levels.
        Container.BindInterfacesAndSelfTo<LevelController>().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<TapticEngine>().AsSingle();
        Container.BindInstance(coroutineHelper);
        Container.Bind<ShareController>().AsSingle().NonLazy();
    }

    /// <summary>
    /// Runs before anything reads AppConstants.DevelopmentMode; on Android the debug file is read through WWW.
    /// </summary>
    private void CheckDevelopmentMode()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine(AppFilesManager.ICheckDevelopmentModeAndroid(isDevelopment => AppConstants.DevelopmentMode = isDevelopment));
        }
        else
        {
            AppConstants.DevelopmentMode = AppFilesManager.IsExistsDebugFile();
        }
    }
}

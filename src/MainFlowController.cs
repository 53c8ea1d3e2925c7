using System;
using ConstantsHolder;
using UnityEngine;

/// <summary>
/// The game's start: drives the screens and popups and starts, pauses and ends the games. The Home and Game
/// screens' buttons are joined to its public methods in the scene.
/// </summary>
public class MainFlowController : MonoBehaviour
{
    /// <summary>
    /// Raised only when settings are opened from the game.
    /// </summary>
    public static event Action OnNeedPauseGame;
    /// <summary>
    /// Raised only by the popup's Continue button.
    /// </summary>
    public static event Action OnNeedResumeGame;

    [SerializeField] private GUIManagerBase guiManager;
    [SerializeField] private GameController gameController;

    private void OnEnable()
    {
        SettingsPopup.OnContinueButtonClick += SettingsPopup_OnContinueButtonClick;
        SettingsPopup.OnRestartButtonClick += SettingsPopup_OnRestartButtonClick;
        SettingsPopup.OnBackButtonClick += SettingsPopup_OnBackButtonClick;
        GameController.OnGameStateChanged += GameController_OnGameStateChanged;
        StarsController.OnRateExit += StarsController_OnRateExit;
        GameOverScreen.OnPlayButtonClick += GameOverScreen_OnPlayButtonClick;
        GameOverScreen.OnToMainMenuButtonClick += GameOverScreen_OnToMainMenuButtonClick;
    }

    private void OnDisable()
    {
        SettingsPopup.OnContinueButtonClick -= SettingsPopup_OnContinueButtonClick;
        SettingsPopup.OnRestartButtonClick -= SettingsPopup_OnRestartButtonClick;
        SettingsPopup.OnBackButtonClick -= SettingsPopup_OnBackButtonClick;
        GameController.OnGameStateChanged -= GameController_OnGameStateChanged;
        StarsController.OnRateExit -= StarsController_OnRateExit;
        GameOverScreen.OnPlayButtonClick -= GameOverScreen_OnPlayButtonClick;
        GameOverScreen.OnToMainMenuButtonClick -= GameOverScreen_OnToMainMenuButtonClick;
    }

    private void Start()
    {
        guiManager.ShowScreen(ScreenTypes.Home);
    }

    public void PlayGame()
    {
        guiManager.ShowScreen(ScreenTypes.Game);
        gameController.Init();
    }

    public void ShowSettingsFromGame()
    {
        // The game is paused before the popup covers it, and Continue resumes it.
        OnNeedPauseGame?.Invoke();
        ShowSettings(SettingsPopupState.FromGame);
    }

    public void ShowSettingsFromHome()
    {
        ShowSettings(SettingsPopupState.FromHomeScreen);
    }

    private void ShowSettings(SettingsPopupState settingsPopupState)
    {
        guiManager.ShowPopup(PopupTypes.Settings);
        ((SettingsPopup)guiManager.ActivePopup).Init(settingsPopupState);
    }

    private void SettingsPopup_OnContinueButtonClick()
    {
        guiManager.DeactivatePopup(PopupTypes.Settings);
        OnNeedResumeGame?.Invoke();
    }

    private void SettingsPopup_OnRestartButtonClick()
    {
        guiManager.DeactivatePopup(PopupTypes.Settings);
        // Restart raises no resume event here.
        gameController.Restart();
    }

    private void SettingsPopup_OnBackButtonClick()
    {
        // Back only closes the popup and raises no resume event.
        guiManager.DeactivatePopup(PopupTypes.Settings);
    }

    private void GameController_OnGameStateChanged(GameState state)
    {
        if (state != GameState.GameOver)
        {
            return;
        }

        guiManager.ShowScreen(ScreenTypes.GameOver);
        // Once rating is completed, the rate-us popup no longer appears over the GameOver screen.
        // Otherwise it stays until StarsController raises OnRateExit.
        if (!StatisticsManager.IsRateUsCompleted)
        {
            guiManager.ShowPopup(PopupTypes.RateUs);
        }
    }

    private void StarsController_OnRateExit()
    {
        guiManager.DeactivatePopup(PopupTypes.RateUs);
    }

    private void GameOverScreen_OnPlayButtonClick()
    {
        // Playing again runs the same start as from Home, re-initialising the game.
        PlayGame();
    }

    private void GameOverScreen_OnToMainMenuButtonClick()
    {
        guiManager.ShowScreen(ScreenTypes.Home);
    }
}

/*
 * Relays the game-over buttons. Play and main-menu clicks raise static events for other code to
 * handle, and share calls ShareController.ShareHighScore directly. Listeners exist only between
 * OnEnable and OnDisable, so the buttons respond only while the screen is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class GameOverScreen : BaseGUIScreen
{
    public static event Action OnPlayButtonClick;
    public static event Action OnToMainMenuButtonClick;

    [SerializeField] private Button playButton;
    [SerializeField] private Button toMainMenu;
    [SerializeField] private Button shareButton;

    void OnEnable()
    {
        playButton.onClick.AddListener(PlayButton_OnClick);
        toMainMenu.onClick.AddListener(ToMainMenuButton_OnClick);
        shareButton.onClick.AddListener(ShareButton_OnClick);
    }

    void OnDisable()
    {
        playButton.onClick.RemoveListener(PlayButton_OnClick);
        toMainMenu.onClick.RemoveListener(ToMainMenuButton_OnClick);
        shareButton.onClick.RemoveListener(ShareButton_OnClick);
    }

    void PlayButton_OnClick()
    {
        OnPlayButtonClick?.Invoke();
    }

    void ShareButton_OnClick()
    {
        ShareController.ShareHighScore();
    }

    void ToMainMenuButton_OnClick()
    {
        OnToMainMenuButtonClick?.Invoke();
    }
}

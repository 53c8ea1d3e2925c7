/*
 * Settings popup that turns continue, restart and back clicks into static events, with Escape
 * acting as continue while the popup is enabled. Init sets it up by origin: FromHomeScreen shows
 * the back button and hides the grid's extra objects, and any other state hides the back button.
 */
using System;
using ConstantsHolder;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : BaseGUIPopup
{
    [SerializeField] private Button continueButton;
    [SerializeField] private Button restartButton;
    [SerializeField] private Button backButton;
    [SerializeField] private ButtonsGrid buttonsGrid;

    public static event Action OnRestartButtonClick;
    public static event Action OnContinueButtonClick;
    public static event Action OnBackButtonClick;

    void OnEnable()
    {
        continueButton.onClick.AddListener(ContinueButton_OnClick);
        restartButton.onClick.AddListener(RestartButton_OnClick);
        backButton.onClick.AddListener(BackButton_OnClick);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            ContinueButton_OnClick();
    }

    void OnDisable()
    {
        continueButton.onClick.RemoveListener(ContinueButton_OnClick);
        restartButton.onClick.RemoveListener(RestartButton_OnClick);
        backButton.onClick.RemoveListener(BackButton_OnClick);
    }

    /// <summary>
    /// If the grid becomes enabled after this call, its OnEnable shows the hidden objects again, so
    /// Init has effect only once the popup is active.
    /// </summary>
    public void Init(SettingsPopupState settingsPopupState)
    {
        backButton.gameObject.SetActive(settingsPopupState == SettingsPopupState.FromHomeScreen);

        if (settingsPopupState == SettingsPopupState.FromHomeScreen)
            buttonsGrid.DisablesNotNeededObjects();
    }

    public void ContinueButton_OnClick()
    {
        OnContinueButtonClick?.Invoke();
    }

    void BackButton_OnClick()
    {
        OnBackButtonClick?.Invoke();
    }

    void RestartButton_OnClick()
    {
        OnRestartButtonClick?.Invoke();
    }
}

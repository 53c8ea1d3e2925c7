/*
 * Toggle button bound to one StatisticsManager flag: type Sounds uses IsSoundsEnabled, and any
 * other type uses IsVibrationEnabled. A click flips the flag and refreshes the label and icon.
 * OnEnable also refreshes, so the display matches the stored value each time the button appears.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SwitchSettingsButton : MonoBehaviour
{
    [SerializeField] private string onText = "on";
    [SerializeField] private string offText = "off";
    [SerializeField] private SwitchButtonType switchButtonType;
    [SerializeField] private Button button;
    [SerializeField] private TextMeshProUGUI switchLabel;
    [SerializeField] private Image iconImage;
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;

    void OnEnable()
    {
        button.onClick.AddListener(Button_OnClick);
        UpdateState();
    }

    void OnDisable()
    {
        button.onClick.RemoveListener(Button_OnClick);
    }

    bool GetStatisticValue()
    {
        if (switchButtonType == SwitchButtonType.Sounds)
            return StatisticsManager.IsSoundsEnabled;
        return StatisticsManager.IsVibrationEnabled;
    }

    void SetStatisticValue(bool value)
    {
        if (switchButtonType == SwitchButtonType.Sounds)
            StatisticsManager.IsSoundsEnabled = value;
        else
            StatisticsManager.IsVibrationEnabled = value;
    }

    /// <summary>
    /// The value is read separately for the text and for the sprite, so both always reflect the
    /// flag's current stored state.
    /// </summary>
    void UpdateState()
    {
        switchLabel.text = GetStatisticValue() ? onText : offText;
        iconImage.sprite = GetStatisticValue() ? onSprite : offSprite;
    }

    /// <summary>
    /// Writes the negation of the current value, then UpdateState reads it back, so the display
    /// follows whatever StatisticsManager now holds.
    /// </summary>
    void Button_OnClick()
    {
        SetStatisticValue(!GetStatisticValue());
        UpdateState();
    }
}

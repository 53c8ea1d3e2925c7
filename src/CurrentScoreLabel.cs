/*
 * Each time it is enabled, the label writes the prefix followed by StatisticsManager.PrevScore.
 */
using TMPro;
using UnityEngine;

public class CurrentScoreLabel : MonoBehaviour
{
    [SerializeField] private string textBeforeScore = "Score:";
    [SerializeField] private TextMeshProUGUI bestScoreLabel;

    void OnEnable()
    {
        bestScoreLabel.text = $"{textBeforeScore} {StatisticsManager.PrevScore}";
    }
}

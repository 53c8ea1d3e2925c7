/*
 * Rating widget that spawns five stars in Start, numbered 0 to 4, and listens to each one. A star
 * click highlights that star and every lower one, sends an analytics event with a 1-based count,
 * marks the rating as done in StatisticsManager and raises OnRateExit. Back or Escape sends a
 * cancel event with count 0 and raises OnRateExit without marking completion. Disabling resets
 * every star to its start sprite.
 */
using System;
using System.Collections.Generic;
using SharedModule.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class StarsController : MonoBehaviour
{
    private const int STARS_COUNT = 5;
    public static event Action OnRateExit;
    [SerializeField] AnalyticEvent cancelRatigEvent;
    [SerializeField] AnalyticEvent tapOnStarEvent;
    [SerializeField] AnalyticEventIntParam countStars;
    [SerializeField] Button backButton;

    [SerializeField] Star starPrefab;
    [SerializeField] RectTransform starsParent;

    private readonly List<Star> stars = new List<Star>();

    void Start()
    {
        for (int i = 0; i < STARS_COUNT; i++)
        {
            Star newStar = Instantiate(starPrefab, starsParent);
            newStar.StarNumber = i;
            newStar.Deactivate();
            newStar.OnStarClicked += Star_OnClick;

            stars.Add(newStar);
        }
    }

    void OnEnable()
    {
        backButton.onClick.AddListener(BackButton_OnClick);
    }

    void OnDisable()
    {
        backButton.onClick.RemoveListener(BackButton_OnClick);

        foreach (var star in stars)
        {
            star.Deactivate();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            BackButton_OnClick();
    }

    void SendStarAnalytics(int number)
    {
        // Star numbers are 0-based, so adding 1 reports ratings 1 to 5 and leaves 0 for a cancel.
        countStars.Value = number + 1;
        tapOnStarEvent.SendEvent();
    }

    void SendCancelAnalytics()
    {
        countStars.Value = 0;
        cancelRatigEvent.SendEvent();
    }

    void Star_OnClick(int number)
    {
        SendStarAnalytics(number);

        for (int i = 0; i <= number; i++)
        {
            stars[i].Activate();
        }

        OnRateExit?.Invoke();
        StatisticsManager.IsRateUsCompleted = true;
        // number 3 or 4 is the fourth or fifth star, a rating of 4 or 5; only those ratings open
        // the external link.
        if (number >= 3)
        {
            Application.OpenURL("market://details?id=de.galnera.slices.splitarea");
        }
    }

    public void BackButton_OnClick()
    {
        SendCancelAnalytics();
        OnRateExit?.Invoke();
    }
}

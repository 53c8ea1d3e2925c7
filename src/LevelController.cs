/*
 * Tracks the current level number: a game start sets it to 1, and each completed level switch adds
 * one. Every change writes the number to the analytic parameter, records the previous level as
 * PrevScore, raises BestScore when it is beaten, and raises OnLevelIncreased. Initialize and
 * Dispose add and remove the static event handlers.
 */
using SharedModule.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;


public class LevelController : IInitializable, IDisposable
{
    [Serializable]
    public class Settings
    {
        [SerializeField]
        private List<LevelIncreasingDifficultyInfo> items;
        public List<LevelIncreasingDifficultyInfo> Items => items;
        [SerializeField]
        private AnalyticEventIntParam levelNumberParam;
        public AnalyticEventIntParam LevelNumberParam => levelNumberParam;
    }

    /// <summary>
    /// Fires for the reset to 1 at a game start as well as for each increase.
    /// </summary>
    public static event Action<int> OnLevelIncreased;

    private int currentLevel;
    public int CurrentLevel
    {
        get => currentLevel;
        set
        {
            // Setting the same value does nothing: if a new game starts while the level is still
            // 1, no stats change and no event fires.
            if (currentLevel != value)
            {
                currentLevel = value;
                settings.LevelNumberParam.Value = value;
                // The score counts completed levels, one less than the level. Example: with
                // BestScore 5, a new game at level 1 sets PrevScore to 0 and leaves BestScore at
                // 5.
                if (CurrentLevel - 1 > StatisticsManager.BestScore)
                    StatisticsManager.BestScore = CurrentLevel - 1;
                StatisticsManager.PrevScore = currentLevel - 1;
                OnLevelIncreased?.Invoke(value);
            }
        }
    }

    private Settings settings;


    public LevelController([Inject] Settings settings)
    {
        this.settings = settings;
    }


    public void Initialize()
    {
        LevelSwitcher.OnLevelSwitcherChangeState += LevelSwitcher_OnLevelSwitcherChangeState;
        GameController.OnGameStateChanged += GameController_OnGameStateChanged;
    }


    public void Dispose()
    {
        LevelSwitcher.OnLevelSwitcherChangeState -= LevelSwitcher_OnLevelSwitcherChangeState;
        GameController.OnGameStateChanged -= GameController_OnGameStateChanged;

    }


    private void LevelSwitcher_OnLevelSwitcherChangeState(LevelSwitcherState state)
    {
        switch (state)
        {
            case LevelSwitcherState.EndSwitching:
                CurrentLevel++;
                break;
        }
    }


    private void GameController_OnGameStateChanged(GameState state)
    {
        switch (state)
        {
            case GameState.Started:
                CurrentLevel = 1;
                break;
        }
    }
}

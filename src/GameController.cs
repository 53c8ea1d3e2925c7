/*
 * Controls the game lifecycle through the GameState setter, and broadcasts each accepted change to
 * listeners such as the enemy balls. Started creates the game field and action handler controllers
 * as children, sets them up, and builds the level. GameOver, raised when an enemy touches a bullet
 * trail, and Restarted both send an analytics event and tear the two controllers down. Only
 * GameOver also vibrates. Paused and Resumed only broadcast. Restart runs DestroyGame and then
 * Init in that order.
 */
using System;
using UnityEngine;
using Zenject;
using SharedModule.Analytics;
using CoreModule.VibrationPlugin.DI;
using CoreModule.VibrationPlugin;
using CoreModule.Audio;

public class GameController : MonoBehaviour
{
    public static event Action<GameState> OnGameStateChanged;

    [SerializeField] private Camera gamefieldCamera;
    [SerializeField] ActionHandlersController actionHandlersControllerPrefab;
    [SerializeField] GameFieldController gameFieldControllerPrefab;
    [SerializeField] private GameSettings gameSettings;
    [SerializeField] private Level level;
    [SerializeField] private VibrationType gameOverVibrationType;
    [SerializeField] private int millisecondsVibrationForAndroid;
    [Header("Analytics")]
    [SerializeField] private AnalyticEvent gameStartedEvent;
    [SerializeField] private AnalyticEvent gameOverEvent;
    [SerializeField] private AnalyticEvent gameBreakedEvent;

    [Inject] private TapticEngine tapticEngine;

    private ActionHandlersController actionHandlersController;
    private GameFieldController gameFieldController;
    private GameState gameState;

    private GameState GameState
    {
        set
        {
            // Repeated states are ignored, so a second enemy hit after GameOver does nothing; so is a
            // restart after GameOver, which has already torn the game down.
            if (gameState == value || value == GameState.Restarted && gameState == GameState.GameOver)
            {
                return;
            }

            gameState = value;

            if (value == GameState.Started)
            {
                // Both controllers become children of this object; their Init calls come after
                // both exist.
                gameFieldController = Instantiate(gameFieldControllerPrefab, transform);
                actionHandlersController = Instantiate(actionHandlersControllerPrefab, transform);

                gameFieldController.Init(gameSettings.GameFieldControllerSettings);
                actionHandlersController.Init(gameSettings.ActionHandlersControllerSettings, gamefieldCamera);

                gameFieldController.CreateLevel(level);
            }
            else if (value == GameState.GameOver || value == GameState.Restarted)
            {
                if (value == GameState.GameOver)
                {
                    tapticEngine.PlayVibrationAndroid(millisecondsVibrationForAndroid);
                    gameOverEvent.SendEventImmediately();
                }
                else
                {
                    gameBreakedEvent.SendEventImmediately();
                }

                // The controllers' own teardown runs before their objects are destroyed. For the
                // handler controller this means setting None, which removes the current handler at
                // once.
                actionHandlersController.Destroy();
                gameFieldController.Destroy();
                Destroy(actionHandlersController.gameObject);
                Destroy(gameFieldController.gameObject);

            }

            // Sends the stored state, which equals the accepted value, to every listener.
            OnGameStateChanged?.Invoke(gameState);

            // Sent after LevelController has set the level that starts.
            if (value == GameState.Started)
                gameStartedEvent.SendEventImmediately();
        }
    }

    private void OnEnable()
    {
        MainFlowController.OnNeedPauseGame += MainFlowController_OnNeedPauseGame;
        MainFlowController.OnNeedResumeGame += MainFlowController_OnNeedResumeGame;
        EnemyBall.OnEnemyHitBullet += EnemyBall_OnEnemyHitBullet;
    }

    private void OnDisable()
    {
        MainFlowController.OnNeedPauseGame -= MainFlowController_OnNeedPauseGame;
        MainFlowController.OnNeedResumeGame -= MainFlowController_OnNeedResumeGame;
        EnemyBall.OnEnemyHitBullet -= EnemyBall_OnEnemyHitBullet;
    }

    /// <summary>
    /// From Started, this tears the game down and builds it again. After GameOver the teardown step
    /// is ignored, and Init alone builds the new game.
    /// </summary>
    public void Restart()
    {
        DestroyGame();
        Init();
    }

    public void Init()
    {
        GameState = GameState.Started;
    }

    public void DestroyGame()
    {
        GameState = GameState.Restarted;
    }

    private void MainFlowController_OnNeedResumeGame()
    {
        GameState = GameState.Resumed;
    }

    private void MainFlowController_OnNeedPauseGame()
    {
        GameState = GameState.Paused;
    }

    private void EnemyBall_OnEnemyHitBullet()
    {
        GameState = GameState.GameOver;
    }
}

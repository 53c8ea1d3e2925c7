using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemiesController : MonoBehaviour
{
    [Serializable]
    public class LevelParameters
    {
        public int EnemiesCount => enemiesCount;
        public float EnemiesSpeed => enemiesSpeed;

        [SerializeField] private int enemiesCount = 1;
        [SerializeField] private float enemiesSpeed = 20f;
    }

    public List<EnemyBall> Enemies => enemies;

    [SerializeField]
    private EnemyBall enemyBallPrefab;

    private List<EnemyBall> enemies = new List<EnemyBall>();

    private LevelParameters levelParameters;
    private GameFieldMeasures gameFieldMeasures;

    /// <summary>
    /// Initialize the enemies controller with level parameters and game field measurements.
    /// </summary>
    /// <param name="levelParameters">Parameters for the level.</param>
    /// <param name="gameFieldMeasures">Measurements of the game field.</param>
    public void Init(LevelParameters levelParameters, GameFieldMeasures gameFieldMeasures)
    {
        this.levelParameters = levelParameters;
        this.gameFieldMeasures = gameFieldMeasures;
    }

    /// <summary>
    /// Create enemy instances randomly within the game field based on the level parameters.
    /// </summary>
    public void CreateEnemies()
    {
        // Enemies spawn at uniformly random points inside the field bounds, all at z 0.
        for (int i = 0; i < levelParameters.EnemiesCount; i++)
        {
            var enemy = Instantiate(enemyBallPrefab, transform);
            enemy.transform.position = new Vector3(
                UnityEngine.Random.Range(gameFieldMeasures.LeftDown.x, gameFieldMeasures.RightUp.x),
                UnityEngine.Random.Range(gameFieldMeasures.LeftDown.y, gameFieldMeasures.RightUp.y), 0);
            enemy.Initialize(levelParameters.EnemiesSpeed);
            // Enemies leaving the field are dropped from the list and destroyed here.
            enemy.OnBallExitCollider = EnemyBall_OnBallExitCollider;
            enemies.Add(enemy);
        }
    }

    private void EnemyBall_OnBallExitCollider(EnemyBall ball)
    {
        // Removed before destruction, so Enemies never holds a destroyed ball.
        enemies.Remove(ball);
        Destroy(ball.gameObject);
    }
}

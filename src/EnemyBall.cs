/*
 * Moves an enemy ball at a fixed speed with a Rigidbody2D and reports what it touches. Update
 * brings the speed back to the set value every frame. While the game is not paused, it also turns
 * near-axis motion into a diagonal. Leaving the game field collider calls the owner's callback.
 * Entering a bullet trail raises a static event. A listener on the game state keeps isPaused
 * current.
 */
using UnityEngine;
using System;

public class EnemyBall : MonoBehaviour
{
    public static event Action OnEnemyHitBullet;
    public Action<EnemyBall> OnBallExitCollider;

    [SerializeField] private Rigidbody2D enemyRigitbody;

    private float speed;
    private bool isPaused;
    private Vector2 cachedVelocity;

    /// <summary>
    /// True when the current speed is more than 0.001 away from the set speed.
    /// </summary>
    private bool VelocitySpeedChanged =>
        (enemyRigitbody.velocity.magnitude < speed - 0.001f) || (enemyRigitbody.velocity.magnitude > speed + 0.001f);

    /// <summary>
    /// Initialize the enemy ball with the specified speed.
    /// </summary>
    public void Initialize(float speed)
    {
        this.speed = speed;
        enemyRigitbody.velocity = Vector2.up * speed;
    }

    private void OnEnable()
    {
        GameController.OnGameStateChanged += GameController_OnGameStateChanged;
    }

    private void OnDisable()
    {
        GameController.OnGameStateChanged -= GameController_OnGameStateChanged;
    }

    private void Update()
    {
        // The speed correction runs even while paused, before the pause check.
        if (VelocitySpeedChanged)
        {
            enemyRigitbody.velocity = enemyRigitbody.velocity.normalized * speed;
        }

        if (isPaused == true)
        {
            return;
        }

        // Example: with speed 5, a velocity of (0.3, 5) becomes (5, 5) normalized times 5, about
        // (3.54, 3.54). The x component takes the sign of y. The straight-up start from Initialize
        // turns diagonal on the first unpaused frame.
        if (enemyRigitbody.velocity.x > -0.5f && enemyRigitbody.velocity.x < 0.5f)
        {
            enemyRigitbody.velocity = new Vector2(enemyRigitbody.velocity.y, enemyRigitbody.velocity.y).normalized * speed;
        }

        if (enemyRigitbody.velocity.y > -0.5f && enemyRigitbody.velocity.y < 0.5f)
        {
            // The same for near-horizontal motion: y takes x's value and sign before the velocity
            // is rescaled to the set speed.
            enemyRigitbody.velocity = new Vector2(enemyRigitbody.velocity.x, enemyRigitbody.velocity.x).normalized * speed;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<GameFieldCollider>())
        {
            OnBallExitCollider?.Invoke(this);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<ActionBulletTrail>())
        {
            OnEnemyHitBullet?.Invoke();
        }
    }

    private void GameController_OnGameStateChanged(GameState state)
    {
        // Any state other than Paused, including GameOver, resumes the axis nudging.
        isPaused = state == GameState.Paused;
    }
}

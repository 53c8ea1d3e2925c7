/*
 * Freezes a Rigidbody2D during game pauses and, if enabled, during level switches. It caches the
 * velocity and angular velocity, then restores them on resume. Two flags choose which static
 * events the component listens to while enabled. A counter makes overlapping stops need the same
 * number of resumes.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody2D))]
public class RigitBodyPauseStopper : MonoBehaviour
{
    [SerializeField]
    private bool isReactForGamePause = true;
    [SerializeField]
    private bool isReactForLevelSwitch;

    private Vector2 cachedVelocity;
    private float cachedAngularVelocity;
    private Rigidbody2D componentRB;
    /// <summary>
    /// The number of stops not yet matched by a resume.
    /// </summary>
    private int stopCount;


    private void Awake()
    {
        componentRB = GetComponent<Rigidbody2D>();
    }


    private void OnEnable()
    {
        if (isReactForGamePause)
            GameController.OnGameStateChanged += GameController_OnGameStateChanged;
        if (isReactForLevelSwitch)
            LevelSwitcher.OnLevelSwitcherChangeState += LevelSwitcher_OnLevelSwitcherChangeState;
    }


    private void OnDisable()
    {
        if (isReactForGamePause)
            GameController.OnGameStateChanged -= GameController_OnGameStateChanged;
        if (isReactForLevelSwitch)
            LevelSwitcher.OnLevelSwitcherChangeState -= LevelSwitcher_OnLevelSwitcherChangeState;
    }


    /// <summary>
    /// Stops may overlap (a pause during a level switch); the body moves again after the last resume.
    /// </summary>
    public void StopMoving()
    {
        // Only the first stop caches and zeroes the motion, so the cache keeps the motion from
        // before any stop. Example: a pause and then a switch count 1 and 2; the end of the switch
        // brings it to 1, and the resume brings it to 0 and restores.
        if (stopCount++ > 0)
            return;
        cachedVelocity = componentRB.velocity;
        cachedAngularVelocity = componentRB.angularVelocity;
        componentRB.velocity = Vector2.zero;
        componentRB.angularVelocity = 0f;
    }


    public void ResumeMoving()
    {
        // A resume with nothing pending does nothing; only the resume that brings the count to
        // zero restores the motion.
        if (stopCount == 0 || --stopCount > 0)
            return;
        componentRB.velocity = cachedVelocity;
        componentRB.angularVelocity = cachedAngularVelocity;
    }


    private void LevelSwitcher_OnLevelSwitcherChangeState(LevelSwitcherState state)
    {
        switch (state)
        {
            case LevelSwitcherState.Switching:
                StopMoving();
                break;
            case LevelSwitcherState.EndSwitching:
                ResumeMoving();
                break;
        }
    }


    private void GameController_OnGameStateChanged(GameState state)
    {
        switch (state)
        {
            case GameState.Paused:
                StopMoving();
                break;
            case GameState.Resumed:
                ResumeMoving();
                break;
        }
    }
}

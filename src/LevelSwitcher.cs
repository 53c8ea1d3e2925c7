/*
 * Runs the move between levels as a small state machine. When ProgressChecker reports completion,
 * it enters Switching, which asks the field points controller to scale the level over TimeToSwitch
 * with ScaleEase. The scale callback moves it to EndSwitching, which falls straight back to Idle.
 * Each change is sent out through the static event.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;


public class LevelSwitcher : IInitializable, IDisposable
{
    [Serializable]
    public class Settings
    {
        public float TimeToSwitch => timeToSwitch;
        [SerializeField]
        private float timeToSwitch = 2f;
        public Ease ScaleEase => scaleEase;
        [SerializeField]
        private Ease scaleEase = Ease.InExpo;
    }

    /// <summary>
    /// Starts with an empty delegate so it can be raised without a null check.
    /// </summary>
    public static event Action<LevelSwitcherState> OnLevelSwitcherChangeState = delegate { };

    public LevelSwitcherState LevelSwitcherState
    {
        get => levelSwitcherState;
        set
        {
            // A repeat completion while already Switching changes nothing and calls ScaleLevel no
            // second time.
            if (levelSwitcherState != value)
            {
                levelSwitcherState = value;
                // The nested set runs before the event on the last line. At EndSwitching,
                // listeners get Idle first and then EndSwitching, and by then the property already
                // reads Idle.
                switch (value)
                {
                    case LevelSwitcherState.Switching:
                        fieldPointsController.ScaleLevel(settings.TimeToSwitch, settings.ScaleEase, () => LevelSwitcherState = LevelSwitcherState.EndSwitching);
                        break;
                    case LevelSwitcherState.EndSwitching:
                        LevelSwitcherState = LevelSwitcherState.Idle;
                        break;
                }
                OnLevelSwitcherChangeState(value);
            }
        }
    }

    private Settings settings;
    private FieldPointsController fieldPointsController;
    private LevelSwitcherState levelSwitcherState;


    public LevelSwitcher([Inject] Settings settings)
    {
        this.settings = settings;
    }


    /// <summary>
    /// Must be called before any OnComplete, otherwise Switching has no controller to scale. A new
    /// field starts with no switch in progress, even if the last game ended during one.
    /// </summary>
    public void Init(FieldPointsController fieldPointsController)
    {
        this.fieldPointsController = fieldPointsController;
        levelSwitcherState = LevelSwitcherState.Idle;
    }


    public void Initialize()
    {
        ProgressChecker.OnComplete += ProgressChecker_OnComplete;
    }


    public void Dispose()
    {
        ProgressChecker.OnComplete -= ProgressChecker_OnComplete;
    }


    private void ProgressChecker_OnComplete()
    {
        LevelSwitcherState = LevelSwitcherState.Switching;
    }
}

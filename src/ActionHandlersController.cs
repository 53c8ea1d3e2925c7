/*
 * Runs one action handler at a time through a state machine driven by the ActionHandlerState
 * setter. Entering Idle after a finished shot, or from None, picks a random item and announces it.
 * A GUI placement attempt stores the item info, tests the touched world point with a raycast and
 * the level-switch state, then moves to TryShoot. That asks outside listeners to approve the
 * position through TryShootCallback, which answers the GUI in screen coordinates. A successful
 * placement creates the handler at that point and moves to Shooting. When both bullets land,
 * EndShoot destroys the handler, raises OnActionHandlerEndWork and returns to Idle, which spawns
 * the next item. None destroys the handler at once during teardown.
 */
using CoreModule.Audio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using static HandlerUI;

public class ActionHandlersController : MonoBehaviour
{
    /// <summary>
    /// Listeners get the world point and must call the callback with whether the shot may go ahead
    /// and the world position to use.
    /// </summary>
    public static event Action<Vector2, Action<bool, Vector2>> OnActionHandlerStartWork;
    public static event Action<BulletDirection, Action<Vector2>> OnBulletHitEdge;
    public static event Action OnActionHandlerEndWork;
    public static event Action<ActionHandlerItem> OnSpawnActionHandler;

    /// <summary>
    /// The property has only a setter; assigning the current state does nothing, so Enter runs once
    /// per real change, and previousState records where it came from.
    /// </summary>
    private ActionHandlerState ActionHandlerState
    {
        set
        {
            if (actionHandlerState == value)
            {
                return;
            }

            previousState = actionHandlerState;
            actionHandlerState = value;
            Enter();

            void Enter()
            {
                switch (value)
                {
                    case ActionHandlerState.Idle:
                        // A refused placement returns here from TryShoot and spawns nothing, so
                        // the player keeps the same item. After a shot, coming from EndShoot, a
                        // new item is offered.
                        if (previousState == ActionHandlerState.EndShoot || previousState == ActionHandlerState.None)
                        {
                            SpawnActionHandler();
                        }
                        break;
                    case ActionHandlerState.TryShoot:
                        OnActionHandlerStartWork?.Invoke(UIHandlerPosition, TryShootCallback);
                        break;
                    case ActionHandlerState.Shooting:
                        // Relies on the item info from the latest placement attempt and on the
                        // handler created in the success handler just before this state was set.
                        actionHandler.Init(settings.ActionHandlerSettings, actionHandlerItemInfo);
                        actionHandler.OnActionHandlerEnd = ActionHandler_OnActionHandlerEnd;
                        actionHandler.OnBulletHitEdge = ActionBullet_OnBulletHitEdge;

                        actionHandler.ShootBullets(settings.BulletSpeed);
                        break;
                    case ActionHandlerState.EndShoot:

                        DestroyActionHandlerIfExist();

                        OnActionHandlerEndWork?.Invoke();

                        // This assignment re-enters the setter from inside Enter. With
                        // previousState now EndShoot, Idle spawns the next item after
                        // OnActionHandlerEndWork listeners have run.
                        ActionHandlerState = ActionHandlerState.Idle;
                        break;
                    case ActionHandlerState.None:
                        // Reached through Destroy during game teardown; the handler is removed at
                        // once, without the fade.
                        DestroyActionHandlerIfExist(isImmediately: true);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    [SerializeField] private ActionHandler actionHandlerPrefab;
    [SerializeField] private List<ActionHandlerItem> actionHandlerItems;
    [SerializeField]
    private EffectSound putEffectSound;
    [Inject] private LevelSwitcher levelSwitcher;

    private Settings settings;
    private Camera gameFieldCamera;

    private ActionHandlerState actionHandlerState, previousState;
    private ActionHandler actionHandler;
    private Vector2 startActionHandlerPosition;
    private Vector2 touchOffset;
    /// <summary>
    /// The GUI callback kept from the latest placement attempt, so TryShootCallback can answer it
    /// later.
    /// </summary>
    private Action<bool, Vector2> UICallback;
    /// <summary>
    /// Holds the world-space point of the accepted touch, not a UI coordinate.
    /// </summary>
    private Vector2 UIHandlerPosition;
    private ActionHandlerItemInfo actionHandlerItemInfo;

    private void OnEnable()
    {
        ActionHandlerGUIController.OnActionHandlerTryToPlace +=
            ActionHandlerGuiController_OnActionHandlerTryToPlace;
        ActionHandlerGUIController.OnActionHandlerSuccessPlaced +=
            ActionHandlerGuiController_OnActionHandlerSuccessPlaced;
    }

    private void OnDisable()
    {
        ActionHandlerGUIController.OnActionHandlerTryToPlace -=
            ActionHandlerGuiController_OnActionHandlerTryToPlace;
        ActionHandlerGUIController.OnActionHandlerSuccessPlaced -=
            ActionHandlerGuiController_OnActionHandlerSuccessPlaced;
    }

    /// <summary>
    /// Initialize the action handlers controller with settings and camera reference.
    /// </summary>
    /// <param name="settings">Settings for the action handlers.</param>
    /// <param name="gameFieldCamera">Reference to the game field camera.</param>
    public void Init(Settings settings, Camera gameFieldCamera)
    {
        this.settings = settings;
        this.gameFieldCamera = gameFieldCamera;

        ActionHandlerState = ActionHandlerState.Idle;
    }

    /// <summary>
    /// Destroy the current action handlers controller and reset its state.
    /// </summary>
    public void Destroy()
    {
        ActionHandlerState = ActionHandlerState.None;
    }

    private void SpawnActionHandler()
    {
        // The integer Random.Range excludes its maximum, so the index runs from 0 to Count - 1,
        // and the list needs at least one item.
        var actionHandlerItem = actionHandlerItems[UnityEngine.Random.Range(0, actionHandlerItems.Count)];
        OnSpawnActionHandler?.Invoke(actionHandlerItem);
    }

    private void DestroyActionHandlerIfExist(bool isImmediately = false)
    {
        if (actionHandler != null)
        {
            actionHandler.DestroyHandler(isImmediately);
            actionHandler = null;
        }
    }

    private void HandleTouchEnd(Vector2 position, Action<bool, Vector2> callback)
    {
        var worldPoint = GetTouchedPositionWorldSpace(position);
        // A zero direction makes the cast test only the touched point against colliders on the
        // activation layer mask.
        var hit = Physics2D.Raycast(worldPoint, Vector2.zero, maxDistance: float.MaxValue, settings.ActivateHandleraLayerMask);

        // Placement is refused only while a level switch is in progress.
        if (hit.collider != null && levelSwitcher.LevelSwitcherState != LevelSwitcherState.Switching)
        {
            UICallback = callback;
            UIHandlerPosition = worldPoint;
            ActionHandlerState = ActionHandlerState.TryShoot;
        }
        else
        {
            // A refusal reports false with the default (0, 0) position; if the state is already
            // Idle, the assignment does nothing.
            callback?.Invoke(false, default);
            ActionHandlerState = ActionHandlerState.Idle;
        }
    }

    private Vector3 GetTouchedPositionWorldSpace(Vector2 touchPositionScreenSpace)
    {
        // The cast to Vector2 drops the camera depth, and the result is set back to z = 0, so
        // handlers sit on the 2D plane.
        var worldTouchedPosition = (Vector2)gameFieldCamera.ScreenToWorldPoint(touchPositionScreenSpace);

        return new Vector3(worldTouchedPosition.x, worldTouchedPosition.y, 0);
    }

    private void TryShootCallback(bool isCanShoot, Vector2 appliedPosition)
    {
        if (isCanShoot)
        {
            putEffectSound.PlaySound();
            // The approved world position goes back to screen space, because the GUI works in
            // screen coordinates and the success handler converts it back.
            UICallback?.Invoke(true, gameFieldCamera.WorldToScreenPoint(appliedPosition));
        }
        else
        {
            UICallback?.Invoke(false, default);
            ActionHandlerState = ActionHandlerState.Idle;
        }
    }

    private void ActionBullet_OnBulletHitEdge(BulletDirection bulletDirection, Action<Vector2> appliedPositionCallback)
    {
        OnBulletHitEdge?.Invoke(bulletDirection, appliedPositionCallback);
    }

    private void ActionHandler_OnActionHandlerEnd(ActionHandler actionHandler)
    {
        // The argument is ignored; the state change always acts on the stored current handler.
        ActionHandlerState = ActionHandlerState.EndShoot;
    }

    private void ActionHandlerGuiController_OnActionHandlerTryToPlace(Vector2 position,
        ActionHandlerItemInfo actionHandlerItemInfo, Action<bool, Vector2> callback)
    {
        this.actionHandlerItemInfo = actionHandlerItemInfo;

        HandleTouchEnd(position, callback);
    }

    private void ActionHandlerGuiController_OnActionHandlerSuccessPlaced(Vector2 appliedScreenPosition)
    {
        // Created as a child of the controller, so destroying the controller object also removes
        // it.
        actionHandler = Instantiate(actionHandlerPrefab, transform);
        actionHandler.transform.position = GetTouchedPositionWorldSpace(appliedScreenPosition);
        ActionHandlerState = ActionHandlerState.Shooting;
    }

    [Serializable]
    public class Settings
    {
        public float BulletSpeed => bulletSpeed;
        public ActionHandler.Settings ActionHandlerSettings => actionHandlerSettings;
        public float TimeToReturnHandler => timeToReturnHandler;
        public Ease EaseToReturnHandler => easeToReturnHandler;
        public float DistanceToFullShift => distanceToFullShift;
        public float ShiftY => shiftY;
        public LayerMask ActionHandlerMask => actionHandlerMask;
        /// <summary>
        /// The layer mask used by the placement raycast in HandleTouchEnd.
        /// </summary>
        public LayerMask ActivateHandleraLayerMask => activateHandleraLayerMask;

        [SerializeField] private float bulletSpeed = 10f;
        [SerializeField] private ActionHandler.Settings actionHandlerSettings;
        [SerializeField] private float timeToReturnHandler = 0.8f;
        [SerializeField] private Ease easeToReturnHandler = Ease.OutExpo;
        [SerializeField] private float distanceToFullShift = 10f;
        [SerializeField] private float shiftY = 10f;

        [SerializeField] private LayerMask actionHandlerMask;
        [SerializeField] private LayerMask activateHandleraLayerMask;
    }
}

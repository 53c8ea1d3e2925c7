using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Offers the next handler on the game screen: a tap rotates it, a drag carries it onto the field.
/// </summary>
public class ActionHandlerGUIController : MonoBehaviour
{
    /// <summary>
    /// Arguments are the drop point, the item, and a callback taking whether it was placed and
    /// where to snap. Input stays blocked until the callback runs.
    /// </summary>
    public static event Action<Vector2, ActionHandlerItemInfo, Action<bool, Vector2>> OnActionHandlerTryToPlace;
    public static event Action<Vector2> OnActionHandlerSuccessPlaced;

    [SerializeField] private ActionHandlerGUI actionHandlerGUIPrefab;
    [SerializeField] private RectTransform handlerStartPlace;
    [SerializeField] private GameSettings gameSettings;
    [SerializeField] private BaseGUIControl guiControl;
    [SerializeField] private float tapDistance = 10f;

    private ActionHandlerGUI actionHandlerGUI;
    private Vector2 touchStartPosition;
    private bool isDragging;
    private bool isMoved;
    private bool isBusy;
    private bool isSwitching;
    private bool isPaused;

    private ActionHandlersController.Settings Settings => gameSettings.ActionHandlersControllerSettings;

    private void OnEnable()
    {
        ActionHandlersController.OnSpawnActionHandler += ActionHandlersController_OnSpawnActionHandler;
        LevelSwitcher.OnLevelSwitcherChangeState += LevelSwitcher_OnLevelSwitcherChangeState;
        GameController.OnGameStateChanged += GameController_OnGameStateChanged;
    }

    private void OnDisable()
    {
        ActionHandlersController.OnSpawnActionHandler -= ActionHandlersController_OnSpawnActionHandler;
        LevelSwitcher.OnLevelSwitcherChangeState -= LevelSwitcher_OnLevelSwitcherChangeState;
        GameController.OnGameStateChanged -= GameController_OnGameStateChanged;
    }

    /// <summary>
    /// The handler rides above the pointer, lifted by up to ShiftY as the drag grows to DistanceToFullShift.
    /// </summary>
    private void Update()
    {
        // isBusy covers the time from a drop until the placement finishes or the return tween
        // completes. isPaused covers the settings popup.
        if (actionHandlerGUI == null || isBusy || isPaused)
        {
            return;
        }

        Vector2 pointer = Input.mousePosition;
        // A drag starts only on a press over the current handler. Presses elsewhere never start
        // one.
        if (Input.GetMouseButtonDown(0) && IsTouchOnHandler(pointer))
        {
            isDragging = true;
            isMoved = false;
            touchStartPosition = pointer;
        }

        if (!isDragging)
        {
            return;
        }

        var dragDistance = (pointer - touchStartPosition).magnitude;
        // Once the pointer has gone past tapDistance, the gesture stays a drag even if it comes
        // back. Releasing it then places the handler instead of rotating it.
        isMoved |= dragDistance > tapDistance;
        if (isMoved)
        {
            // Example: with ShiftY 100 and DistanceToFullShift 200, a 50 drag lifts the handler by
            // 25. At 200 or more it lifts the full 100.
            var shift = Settings.ShiftY * Mathf.Clamp01(dragDistance / Settings.DistanceToFullShift);
            actionHandlerGUI.transform.position = pointer + Vector2.up * shift;
        }

        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
            if (isMoved)
            {
                TryToPlace(actionHandlerGUI);
            }
            else
            {
                actionHandlerGUI.RotateHandler();
            }
        }
    }

    private bool IsTouchOnHandler(Vector2 screenPosition)
    {
        var worldPosition = guiControl.GuiCamera.ScreenToWorldPoint(screenPosition);
        // A zero direction returns the collider under the point.
        var hit = Physics2D.Raycast(worldPosition, Vector2.zero, float.MaxValue, Settings.ActionHandlerMask);

        // It must be this handler itself, not just any ActionHandlerGUI.
        return hit.collider != null && hit.collider.GetComponentInParent<ActionHandlerGUI>() == actionHandlerGUI;
    }

    private void TryToPlace(ActionHandlerGUI handler)
    {
        isBusy = true;
        OnActionHandlerTryToPlace?.Invoke(handler.transform.position, handler.ActionHandlerItemInfo, (isPlaced, appliedPosition) =>
        {
            if (isPlaced)
            {
                Place(handler, appliedPosition);
            }
            else
            {
                ReturnToStart(handler);
            }
        });
    }

    private void Place(ActionHandlerGUI handler, Vector2 appliedScreenPosition)
    {
        // The handler snaps to the position the listener chose before its place animation runs.
        handler.transform.position = appliedScreenPosition;
        handler.Place(() =>
        {
            OnActionHandlerSuccessPlaced?.Invoke(appliedScreenPosition);
            // The success event goes out before the handler is destroyed and input is unblocked.
            DropHandler();
        });
    }

    private void ReturnToStart(ActionHandlerGUI handler)
    {
        handler.transform.DOMove(handlerStartPlace.position, Settings.TimeToReturnHandler)
            .SetEase(Settings.EaseToReturnHandler)
            .OnComplete(() => isBusy = false);
    }

    private void DropHandler()
    {
        if (actionHandlerGUI != null)
        {
            Destroy(actionHandlerGUI.gameObject);
        }

        actionHandlerGUI = null;
        isDragging = false;
        isBusy = false;
    }

    private void ActionHandlersController_OnSpawnActionHandler(ActionHandlerItem actionHandlerItem)
    {
        // Any previous handler is destroyed first, so only one exists at a time.
        DropHandler();
        actionHandlerGUI = Instantiate(actionHandlerGUIPrefab, transform);
        actionHandlerGUI.transform.position = handlerStartPlace.position;
        actionHandlerGUI.Init(actionHandlerItem);

        // A handler spawned mid-switch starts faded, as the one already shown would be.
        if (isSwitching)
        {
            actionHandlerGUI.FadeOut();
        }
    }

    private void LevelSwitcher_OnLevelSwitcherChangeState(LevelSwitcherState state)
    {
        // Other states leave isSwitching and the fade unchanged.
        if (state != LevelSwitcherState.Switching && state != LevelSwitcherState.EndSwitching)
        {
            return;
        }

        isSwitching = state == LevelSwitcherState.Switching;
        if (actionHandlerGUI == null)
        {
            return;
        }

        if (isSwitching)
        {
            actionHandlerGUI.FadeOut();
        }
        else
        {
            actionHandlerGUI.FadeIn();
        }
    }

    /// <summary>
    /// The settings popup covers the screen while the game is paused, so touches do not reach the handler.
    /// </summary>
    private void GameController_OnGameStateChanged(GameState state)
    {
        isPaused = state == GameState.Paused;

        if (state == GameState.GameOver || state == GameState.Restarted)
        {
            // Clearing this stops the next spawned handler from starting faded.
            isSwitching = false;
            DropHandler();
        }
    }
}

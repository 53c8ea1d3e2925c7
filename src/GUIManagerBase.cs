/*
 * Manages screens and popups loaded by type from Resources. Each type is instantiated once on
 * first request, cached in screens or popups, and reused after that. Showing a screen deactivates
 * the current one and pushes the new type onto screensStack, which lets ShowPreviousScreen step
 * back. One ActiveScreen and one ActivePopup are tracked, and activating a popup replaces
 * ActivePopup without closing the previous popup. Windows ask to close through the static
 * BaseGUIControl.OnNeedCloseWindow event, which is handled only while this component is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIManagerBase : MonoBehaviour
{
    /// <summary>
    /// Only the initial capacity of screensStack; a Stack grows past it, so this is not a depth
    /// limit.
    /// </summary>
    private const int MAX_STACK_LENGTH = 5;

    [SerializeField] protected List<ScreenPrefabInfo> screenPrefabInfos;
    [SerializeField] protected Transform screensParent;
    [SerializeField] protected List<PopupPrefabInfo> popupPrefabInfos;
    [SerializeField] protected Transform popupsParent;
    [SerializeField] protected Camera guiCamera;
    protected List<BaseGUIScreen> screens = new List<BaseGUIScreen>();
    protected List<BaseGUIPopup> popups = new List<BaseGUIPopup>();
    
    protected readonly Stack<ScreenTypes> screensStack = new Stack<ScreenTypes>(MAX_STACK_LENGTH);
    protected Version versionControl;

    public BaseGUIScreen ActiveScreen { get; private set; }
    public BaseGUIPopup ActivePopup { get; private set; }
    public Camera GUICamera => guiCamera;


    protected virtual void OnEnable()
    {
        BaseGUIControl.OnNeedCloseWindow += BaseGUIControl_OnNeedCloseWindow;
    }

    protected virtual void OnDisable()
    {
        BaseGUIControl.OnNeedCloseWindow -= BaseGUIControl_OnNeedCloseWindow;
    }

    /// <summary>
    /// On destroy, the active screen and popup are closed immediately, with no animation.
    /// </summary>
    void OnDestroy()
    {
        if (ActiveScreen != null)
            HideScreen(ActiveScreen.ScreenType, true, false);

        if (ActivePopup != null)
            DeactivatePopup(ActivePopup.PopupType, true);
    }

    public virtual void ShowScreen(ScreenTypes type, bool isImmediatelyHide = false, bool isImmediatelyShow = false,
        Action showingCallback = null)
    {
        if (ActiveScreen != null)
        {
            // Asking for the screen already shown does nothing: no stack push and no showing
            // callback.
            if (ActiveScreen.ScreenType == type)
                return;
            else
                DeactivateScreen(ActiveScreen, isImmediatelyHide);
        }

        BaseGUIScreen newScreen = screens.Find(x => x.ScreenType == type);

        if (newScreen == null)
            newScreen = CreateScreen(type);

        ActivateScreen(newScreen, isImmediatelyShow, showingCallback);
    }

    public virtual void HideScreen(ScreenTypes type, bool isImmediatelyHide = false, bool isImmediatelyShow = false)
    {
        BaseGUIScreen newScreen = screens.Find(x => x.ScreenType == type);

        if (newScreen != null)
            DeactivateScreen(newScreen, isImmediatelyHide);

        // ActiveScreen is cleared only when the hidden screen was the active one; screensStack is
        // left as it is.
        if (ActiveScreen == newScreen)
            ActiveScreen = null;
    }

    public virtual void ActivatePopup(PopupTypes type, bool isImmediately = false)
    {
        BaseGUIPopup newPopup = popups.Find(x => x.PopupType == type);

        if (newPopup == null)
            newPopup = CreatePopup(type);

        ActivatePopup(newPopup, isImmediately);
    }

    public virtual void DeactivatePopup(PopupTypes type, bool isImmediately = false, Action callback = null)
    {
        BaseGUIPopup newPopup = popups.Find(x => x.PopupType == type);
        DeactivatePopup(newPopup, isImmediately, callback);
    }

    public virtual void ShowPopup(PopupTypes type, bool isImmediatelyShow = false)
    {
        BaseGUIPopup newPopup = popups.Find(x => x.PopupType == type);

        if (newPopup == null)
            newPopup = CreatePopup(type);

        ActivatePopup(newPopup, isImmediatelyShow);
    }

    public virtual void ShowPreviousScreen(bool isImmediatelyShow = false)
    {
        // The first Pop removes the current screen's own entry. The Pop below takes the previous
        // type, and ActivateScreen pushes it back. Example: [Menu, Game] loses Game, then Menu is
        // popped and pushed again, giving [Menu] with Menu active. With a single entry the stack
        // empties and no screen stays active.
        screensStack.Pop();
        DeactivateScreen(ActiveScreen.ScreenType);
        ActiveScreen = null;

        if (screensStack.Count == 0)
            return;

        ActivateScreen(screensStack.Pop());
    }

    BaseGUIScreen CreateScreen(ScreenTypes screenTypes)
    {
        // The prefab's resource name comes from the first ScreenPrefabInfo whose type matches.
        BaseGUIScreen screen = Instantiate(Resources.Load<BaseGUIScreen>(screenPrefabInfos
                .Find(x => x.ScreenTypes == screenTypes)
                .ResourceName),
            screensParent);

        // New screens start inactive and become visible only through ActivateScreen.
        screen.InitializeCanvas(guiCamera);
        screen.gameObject.SetActive(false);

        screens.Add(screen);

        return screen;
    }

    BaseGUIPopup CreatePopup(PopupTypes popupTypes)
    {
        BaseGUIPopup popup = Instantiate(Resources.Load<BaseGUIPopup>(popupPrefabInfos
                .Find(x => x.PopupTypes == popupTypes)
                .ResourceName),
            popupsParent);

        popup.InitializeCanvas(guiCamera);
        popup.gameObject.SetActive(false);

        popups.Add(popup);

        return popup;
    }

    protected virtual void DeactivateScreen(BaseGUIScreen screen, bool isImmediately = false)
    {
        // The GameObject is disabled only in the completion callback, after the screen's own
        // Deactivate has finished.
        screen.Deactivate(isImmediately, () => screen.gameObject.SetActive(false));
    }

    protected virtual void DeactivateScreen(ScreenTypes type, bool isImmediately = false)
    {
        var screen = screens.Find(x => x.ScreenType == type);
        DeactivateScreen(screen, isImmediately);
    }

    protected virtual void ActivateScreen(BaseGUIScreen screen, bool isImmediately = false,
        Action showingCallback = null)
    {
        screen.gameObject.SetActive(true);
        screen.Activate(isImmediately, showingCallback);
        // Every activation pushes its type, so moving between screens builds the history that
        // ShowPreviousScreen walks back.
        screensStack.Push(screen.ScreenType);
        ActiveScreen = screen;
    }

    protected virtual void ActivateScreen(ScreenTypes type, bool isImmediately = false, Action showingCallback = null)
    {
        var screen = screens.Find(x => x.ScreenType == type);
        ActivateScreen(screen, isImmediately, showingCallback);
    }

    protected virtual void DeactivatePopup(BaseGUIPopup popup, bool isImmediately = false,
        Action callback = null)
    {
        // The caller's callback runs after the popup's GameObject is disabled.
        popup.Deactivate(isImmediately, delegate
        {
            popup.gameObject.SetActive(false);
            callback?.Invoke();
        });

        // ActivePopup is cleared straight away, before the deactivation callback runs, and only
        // when the type matches.
        if (ActivePopup != null && ActivePopup.PopupType == popup.PopupType)
            ActivePopup = null;
    }

    protected virtual void ActivatePopup(BaseGUIPopup popup, bool isImmediately = false)
    {
        popup.gameObject.SetActive(true);
        popup.Activate(isImmediately);
        ActivePopup = popup;
    }

    /// <summary>
    /// A closing screen returns to the previous screen in the history, while a closing popup is
    /// simply deactivated.
    /// </summary>
    protected virtual void BaseGUIControl_OnNeedCloseWindow(BaseGUIControl window)
    {
        if (window is BaseGUIScreen)
        {
            ShowPreviousScreen();
        }
        else if (window is BaseGUIPopup)
        {
            var popup = window as BaseGUIPopup;
            DeactivatePopup(popup);
        }
    }
}

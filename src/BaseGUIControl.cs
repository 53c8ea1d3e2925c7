/*
 * Shows and hides a UI window by tweening the alpha of its CanvasGroup from DOTween over half a
 * second, or by setting the alpha at once. While either fade runs, raycasts are blocked on the
 * window's group and on every extra group. A finished fade-in turns them back on, but a fade-out
 * leaves them off. InitializeCanvas binds the camera to the Canvas and applies the starting alpha,
 * and Activate sends the show analytic event before fading in. Subclasses ask for a window to be
 * closed through a static event that is shared by every window.
 */
using DG.Tweening;
using SharedModule.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Base for fading UI windows: FadeIn shows them, FadeOut hides them.
/// </summary>
public class BaseGUIControl : MonoBehaviour
{
    /// <summary>
    /// Static, so one event serves every window; starting with an empty delegate lets
    /// NeedGUIHideWindow raise it with no null check.
    /// </summary>
    public static event Action<BaseGUIControl> OnNeedCloseWindow = delegate { };

    [SerializeField]
    private AnalyticEvent showEvent;

    [SerializeField]
    private float startComponentAlpha;

    [HideInInspector]
    [SerializeField]
    private List<CanvasGroup> additionalCanvasGroups;
    public Camera GuiCamera { get; private set; }

    public List<CanvasGroup> AdditionalCanvasGroups
    {
        get
        {
            return additionalCanvasGroups;
        }
        set
        {
            additionalCanvasGroups = value;
        }
    }
    protected Canvas RootCanvas
    {
        get
        {
            if (rootCanvas == null)
            {
                rootCanvas = GetComponent<Canvas>();
            }
            return rootCanvas;
        }
    }

    /// <summary>
    /// Finds the CanvasGroup once and caches it, adding one to the GameObject if none exists, so
    /// callers always get a group.
    /// </summary>
    protected CanvasGroup ParentCanvasGroup
    {
        get
        {
            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            return canvasGroup;
        }
    }

    /// <summary>
    /// Each fade kills the other's tween first, so two tweens never drive the same alpha at once.
    /// </summary>
    private Tweener fadeInTweener;
    private Tweener fadeOutTweener;

    private CanvasGroup canvasGroup;
    private Canvas rootCanvas;


    /// <summary>
    /// Lets a subclass raise the shared close request for any window, not only itself.
    /// </summary>
    protected void NeedGUIHideWindow(BaseGUIControl window)
    {
        OnNeedCloseWindow(window);
    }


    public virtual void InitializeCanvas(Camera guiCamera)
    {
        GuiCamera = guiCamera;
        RootCanvas.worldCamera = guiCamera;

        ParentCanvasGroup.alpha = startComponentAlpha;
    }

    public virtual void Activate(bool isImmediately = false, Action callback = null)
    {
        showEvent.SendEventImmediately();
        FadeIn(isImmediately, callback);
    }

    public virtual void Deactivate(bool isImmediately = false, Action callback = null)
    {
        FadeOut(isImmediately, callback);
    }

    public virtual void FadeIn(bool isImmediately = false, Action callback = null)
    {
        // Kill with no arguments does not complete the tween, so a fade-out cut short here never
        // runs its callback.
        fadeOutTweener?.Kill();
        // Touches stay off until endAction runs, so the window ignores input while it is still
        // fading in.
        DisableTouches();
        Action endAction = () =>
        {
            EnableTouches();
            callback?.Invoke();
        };
        if (isImmediately)
        {
            ParentCanvasGroup.alpha = 1;
            endAction();
        }
        else
        {
            fadeInTweener = ParentCanvasGroup.DOFade(1.0f, 0.5f);
            // Touches come back and the callback runs only if the tween completes; a FadeOut that
            // kills it first leaves both undone.
            fadeInTweener.onComplete = () => { endAction(); };
        }
    }

    public virtual void FadeOut(bool isImmediately = false, Action callback = null)
    {
        fadeInTweener?.Kill();
        DisableTouches();
        // Touches are not re-enabled here, so a hidden window keeps ignoring raycasts until the
        // next FadeIn.
        Action endAction = () => { callback?.Invoke(); };
        if (isImmediately)
        {
            ParentCanvasGroup.alpha = 0;
            endAction();
        }
        else
        {
            fadeOutTweener = ParentCanvasGroup.DOFade(0, 0.5f);
            fadeOutTweener.onComplete = () => { endAction(); };
        }
    }
    private void EnableTouches()
    {
        SwitchTouchActivity(true);
    }
    private void DisableTouches()
    {
        SwitchTouchActivity(false);
    }
    /// <summary>
    /// The root group and each extra group always end up with the same blocksRaycasts value.
    /// </summary>
    private void SwitchTouchActivity(bool isEnable)
    {
        ParentCanvasGroup.blocksRaycasts = isEnable;
        foreach (var additionalCanvas in additionalCanvasGroups)
        {
            additionalCanvas.blocksRaycasts = isEnable;
        }
    }
}

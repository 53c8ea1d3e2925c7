/*
 * Shows one stick per bullet direction on a handler, in either a UI form (Graphic) or a world form
 * (SpriteRenderer) that share one base type. OnEnable builds the working list from whichever
 * serialized list isUI selects and turns every stick off. SetupHandlerSticks then turns on the two
 * sticks that match the handler's directions. The other methods read that list, so they need the
 * component to have been enabled first. FadeOut and FadeIn tween the alpha of every stick, and of
 * the optional centre sprite, over the given time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

/// <summary>
/// The base methods are empty; each subclass calls the base method and then acts on its own view.
/// </summary>
[System.Serializable]
public class StickInfo
{
    public BulletDirection direction;
    public virtual void Hide(float time) { }
    public virtual void Show(float time) { }

    public virtual void EnableView() { }

    public virtual void DisableView() { }
}

[Serializable]
public class StickInfoUI : StickInfo
{
    public Graphic Graphic;

    /// <summary>
    /// Only tweens alpha to 0, so the object stays active, unlike DisableView.
    /// </summary>
    public override void Hide(float time)
    {
        base.Hide(time);

        Graphic.DOFade(0f, time);
    }

    public override void Show(float time)
    {
        base.Show(time);

        Graphic.DOFade(1f, time);
    }


    /// <summary>
    /// Turns off the whole Graphic object, with no tween.
    /// </summary>
    public override void DisableView()
    {
        base.DisableView();

        Graphic.gameObject.SetActive(false);
    }

    public override void EnableView()
    {
        base.EnableView();

        Graphic.gameObject.SetActive(true);
    }
}

[Serializable]
public class StickInfoSprite : StickInfo
{
    public SpriteRenderer SpriteRenderer;

    public override void DisableView()
    {
        base.DisableView();

        SpriteRenderer.gameObject.SetActive(false);
    }

    public override void EnableView()
    {
        base.EnableView();

        SpriteRenderer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fades the sprite's alpha to 0 over the given time without deactivating the object.
    /// </summary>
    public override void Hide(float time)
    {
        base.Hide(time);

        SpriteRenderer.DOFade(0f, time);
    }

    public override void Show(float time)
    {
        base.Show(time);

        SpriteRenderer.DOFade(1f, time);
    }
}

public class ActionHandlerSticks : MonoBehaviour
{
    /// <summary>
    /// Decides which serialized list feeds the sticks; the other list is ignored at runtime and
    /// hidden in the inspector.
    /// </summary>
    [SerializeField] private bool isUI;

    [ShowIf("isUI")][SerializeField] private List<StickInfoUI> stickInfosUI;
    [HideIf("isUI")][SerializeField] private List<StickInfoSprite> stickInfos;

    [SerializeField] private SpriteRenderer center;

    private List<StickInfo> sticks;

    private void OnEnable()
    {
        // The list is rebuilt on each enable, so a re-enabled component starts again with every
        // stick hidden.
        var count = isUI ? stickInfosUI.Count : stickInfos.Count;

        sticks = new List<StickInfo>(count);

        for (int i = 0; i < count; i++)
        {
            if (isUI == true)
            {
                sticks.Add(stickInfosUI[i]);
            }
            else
            {
                sticks.Add(stickInfos[i]);
            }
        }

        // Every view starts off, so only the directions enabled later by SetupHandlerSticks become
        // visible.
        foreach (var item in sticks)
        {
            item.DisableView();
        }
    }

    /// <summary>
    /// Fades the sticks and centre out to transparent.
    /// </summary>
    public void FadeOut(float time)
    {
        foreach (var item in sticks)
        {
            item.Hide(time);
        }

        // The centre sprite is optional; when it is null, only the sticks fade.
        if (center != null)
        {
            center.DOFade(0f, time);
        }
    }

    /// <summary>
    /// Fades the sticks and centre back in to full opacity.
    /// </summary>
    public void FadeIn(float time)
    {
        foreach (var item in sticks)
        {
            item.Show(time);
        }

        if (center != null)
        {
            center.DOFade(1f, time);
        }
    }

    /// <summary>
    /// Setup handler sticks based on bullet directions.
    /// </summary>
    /// <param name="firstDirection">Direction of the first bullet.</param>
    /// <param name="secondDirection">Direction of the second bullet.</param>
    public void SetupHandlerSticks(BulletDirection firstDirection, BulletDirection secondDirection)
    {
        // Find returns the first stick with a matching direction, so each direction passed in
        // needs a stick in the list. If both directions are equal, the same stick is enabled
        // twice.
        sticks.Find(x => x.direction == firstDirection).EnableView();
        sticks.Find(x => x.direction == secondDirection).EnableView();
    }
}

/*
 * Runs the on-screen piece that shows two bullet directions. Init copies the item's directions
 * into an ActionHandlerItemInfo, fades the image and sticks in, and shows the rotation hints only
 * when rotation is allowed. RotateHandler turns that info a quarter turn clockwise and animates
 * rotationTransform by -90 degrees to match. Place scales the piece down and calls back when the
 * scale tween ends, while FadeOut and FadeIn dim and restore the canvas group and the rotation
 * hint. Init must run before the other methods, because they read actionHandlerItemInfo.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActionHandlerGUI : MonoBehaviour
{
    [SerializeField] private float timeToAppear = 0.5f;

    [SerializeField] private ActionHandlerSticks actionHandlerSticks;
    [SerializeField] private RectTransform rotationTransform;
    [SerializeField] private Image rotationImage;
    /// <summary>
    /// Alpha that Init gives the rotation image and that FadeIn restores; FadeOut takes it to 0.
    /// </summary>
    [SerializeField] private float rotationImageAlpha;

    [SerializeField] private Image image;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private TextMeshProUGUI tapToRotate;

    [SerializeField] private float timeToFade = 0.4f;
    [SerializeField] private float fadeValue = 0.3f;
    [SerializeField] private float scaleTime = 0.5f;
    [SerializeField] private float endScale = 0.7f;
    [SerializeField] private Ease scaleEase = Ease.OutBack;
    [SerializeField] private float rotationSpeed = 0.7f;

    private ActionHandlerItemInfo actionHandlerItemInfo;

    private Tweener rotationTweener;

    public ActionHandlerItemInfo ActionHandlerItemInfo => actionHandlerItemInfo;

    public void Init(ActionHandlerItem actionHandlerItem)
    {
        actionHandlerItemInfo = new ActionHandlerItemInfo(actionHandlerItem.FirstBulletDirection,
            actionHandlerItem.SecondBulletDirection,
            actionHandlerItem.IsRotationEnabled);

        rotationImage.gameObject.SetActive(actionHandlerItemInfo.IsRotationEnabled);
        tapToRotate.gameObject.SetActive(actionHandlerItemInfo.IsRotationEnabled);

        // Alpha is set to 0 first so the DOFade(1) below animates from fully transparent, whatever
        // alpha the image had before.
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        image.DOFade(1, timeToAppear);

        rotationImage.color = new Color(rotationImage.color.r, rotationImage.color.g, rotationImage.color.b,
            rotationImageAlpha);

        actionHandlerSticks.SetupHandlerSticks(actionHandlerItemInfo.FirstBulletDirection,
            actionHandlerItemInfo.SecondBulletDirection);
        actionHandlerSticks.FadeIn(timeToAppear);
    }

    public void RotateHandler()
    {
        if (!actionHandlerItemInfo.IsRotationEnabled)
            return;

        actionHandlerItemInfo.Rotate();

        // Kill(true) completes any running turn so its final angle is applied before the next
        // target is read from localRotation. Two quick taps therefore end at exactly -180 degrees
        // instead of -90 added to a half-finished angle.
        rotationTweener?.Kill(true);
        rotationTweener = rotationTransform.DORotate(rotationTransform.localRotation.eulerAngles + new Vector3(0, 0, -90),
            rotationSpeed, RotateMode.FastBeyond360);
    }

    public void Place(Action callback)
    {
        // Assigning onComplete replaces any earlier handler; the callback runs only once the scale
        // tween finishes.
        rectTransform.DOScale(Vector3.one * endScale, scaleTime).SetEase(scaleEase)
            .onComplete = () => { callback?.Invoke(); };
        // Canvas opacity returns to 1 over the same time the scale takes.
        FadeIn(scaleTime);
    }

    public void FadeOut()
    {
        canvasGroup.DOFade(fadeValue, timeToFade);

        if (actionHandlerItemInfo.IsRotationEnabled)
            rotationImage.DOFade(0, timeToFade);
        // Only the text component is toggled, not its GameObject. When rotation is off, Init
        // already deactivated the object, so FadeIn setting enabled back to true keeps it hidden.
        tapToRotate.enabled = false;
    }

    public void FadeIn()
    {
        FadeIn(timeToFade);

        if (actionHandlerItemInfo.IsRotationEnabled)
            rotationImage.DOFade(rotationImageAlpha, timeToFade);
        tapToRotate.enabled = true;
    }

    /// <summary>
    /// Brings the canvas group back to full opacity.
    /// </summary>
    public void FadeIn(float time)
    {
        canvasGroup.DOFade(1, time);
    }
}

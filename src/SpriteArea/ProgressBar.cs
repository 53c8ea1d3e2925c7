/*
 * Animates a UI Image's fill amount with DOTween to follow static ProgressChecker events. Each
 * progress update tweens the fill to the new value. After OnComplete has fired, the next update
 * also appends a tween that empties the bar to zero and then clears the flag. Subscriptions follow
 * the component's enabled state, and enabling resets the fill to zero.
 */
using DG.Tweening;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.UI;

namespace SpriteArea
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField] private Image fillImage = null;
        [SerializeField] private Ease fillEase = Ease.OutExpo;
        [SerializeField] private Ease emptyEase = Ease.InExpo;
        [SerializeField] private float timeToFill = 0f;
        [SerializeField] private float timeToEmpty = 1.5f;
        /// <summary>
        /// Set by OnComplete and consumed by the next progress update, so the bar empties after one
        /// more fill rather than at completion itself.
        /// </summary>
        private bool isNeedToEmpty = false;
 
        private void OnEnable()
        {
            ProgressChecker.OnProgressUpdated += ProgressChecker_OnProgressUpdated;
            ProgressChecker.OnComplete += ProgressChecker_OnComplete;
            fillImage.fillAmount = 0f;
        }

        private void OnDisable()
        {
            // Unsubscribing on disable keeps the static events from calling into a disabled or
            // destroyed bar.
            ProgressChecker.OnProgressUpdated -= ProgressChecker_OnProgressUpdated;
            ProgressChecker.OnComplete -= ProgressChecker_OnComplete;
        }

        private void ProgressChecker_OnProgressUpdated(float progress)
        {
            Sequence sequence = DOTween.Sequence();
            // With the default timeToFill of 0, the fill step takes no time and the emptying tween
            // follows directly.
            sequence.Append(fillImage.DOFillAmount(progress, timeToFill).SetEase(fillEase));
            if(isNeedToEmpty)
            {
                sequence.Append(fillImage.DOFillAmount(0, timeToEmpty).SetEase(emptyEase));
                isNeedToEmpty = false;
            }
        }

        private void ProgressChecker_OnComplete()
        {
            isNeedToEmpty = true;
        }
    }
}

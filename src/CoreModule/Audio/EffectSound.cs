using UnityEngine;

namespace CoreModule.Audio
{
    /// <summary>
    /// One sound effect; it plays only while sounds are enabled in the settings.
    /// </summary>
    public class EffectSound : MonoBehaviour
    {
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip clip;

        public void PlaySound()
        {
            if (StatisticsManager.IsSoundsEnabled)
            {
                audioSource.PlayOneShot(clip);
            }
        }
    }
}

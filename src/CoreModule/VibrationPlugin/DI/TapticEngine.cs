/*
 * Gates device vibration behind the player's vibration setting in StatisticsManager. Initialize
 * runs through Zenject as an IInitializable and must come first, because PlayVibration also needs
 * the device flag it computes. PlayVibrationAndroid checks only the setting and passes a duration
 * in milliseconds to Vibration.Vibrate.
 */
using Zenject;

namespace CoreModule.VibrationPlugin.DI
{
    public class TapticEngine : IInitializable
    {
        /// <summary>
        /// Stays false until Initialize runs, so PlayVibration does nothing before then.
        /// </summary>
        private bool isNeedTapticOnDevice = false;
        public bool IsNeedTapticOnDevice => isNeedTapticOnDevice;

        public void Initialize()
        {
            LLVibrationManager.Initialize();
            isNeedTapticOnDevice = CheckIsDeviceSupportAllVibrations();
        }

        public void PlayVibration(VibrationType vibrationType)
        {
            if (IsNeedTapticOnDevice && StatisticsManager.IsVibrationEnabled)
            {
                LLVibrationManager.PlayVibration(vibrationType);
            }
        }

        public void PlayVibrationAndroid(int millisecondsCount)
        {
            if (StatisticsManager.IsVibrationEnabled)
            {
                Vibration.Vibrate(millisecondsCount);
            }
        }

        public bool IsVibrationAvailable(VibrationType vibrationType)
        {
            return LLVibrationManager.IsVibrationAvailable(vibrationType);
        }

        private bool CheckIsDeviceSupportAllVibrations()
        {
            return true;
        }
    }
}

/*
 * Static vibration facade: Initialize does nothing, every vibration type plays the same
 * AndroidManager haptic feedback, and availability is reported as false for every type.
 */
namespace CoreModule.VibrationPlugin
{
    public class LLVibrationManager
    {
        public static void Initialize()
        {}

        public static void PlayVibration(VibrationType vibrationType) 
        {
            AndroidManager.HapticFeedback();
        }

        public static bool IsVibrationAvailable(VibrationType vibrationType)
        {
            return false;
        }
    }
}

// Stand-ins for the device plug-ins (the Vibration plug-in and the project's Android bridge), a small
// replacement written for this project: there is no device here, so each request is only logged.
using UnityEngine;

public static class Vibration
{
    public static void Vibrate(long milliseconds) => Debug.Log($"Vibration: vibrate {milliseconds} ms");
}

public static class AndroidManager
{
    public static void HapticFeedback() => Debug.Log("AndroidManager: haptic feedback");
}

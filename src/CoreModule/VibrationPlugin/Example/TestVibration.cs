/*
 * Debug screen that draws one immediate-mode GUI button per vibration type. Each button is
 * labelled with "+" or "-" for availability and plays that vibration when pressed. Positions,
 * sizes and the button font size are fractions of the current screen size, so the layout scales
 * with resolution.
 */
using UnityEngine;

namespace CoreModule.VibrationPlugin.Example
{
    public class TestVibration : MonoBehaviour
    {
        private void Start() 
        {
            LLVibrationManager.Initialize();
        }
        
        /// <summary>
        /// The label prefix comes from IsVibrationAvailable, and GUI.Button returns true only in
        /// the call where the button is clicked.
        /// </summary>
        private void DrawVibrationButton(float rectX, float rectY, float rectWidth, float rectHeight, VibrationType vibrationType) 
        {
            Rect rect = new Rect(rectX, rectY, rectWidth, rectHeight);
            string text = (LLVibrationManager.IsVibrationAvailable(vibrationType) ? "+ " : "- ") + vibrationType.ToString();
            if (GUI.Button(rect, text)) 
            {
                LLVibrationManager.PlayVibration(vibrationType);
            }
        }

        /// <summary>
        /// The layout is recomputed from the screen size on every OnGUI call, so a resolution
        /// change takes effect immediately.
        /// </summary>
        private void OnGUI()
        {
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;

            // Example for a 1080x1920 screen: buttons start at x=108 and are 864 wide and 96 tall.
            // The first row is at y=57.6 and each row is 115.2 below the previous one, which
            // leaves a 19.2 gap.
            float buttonX = 0.1f * screenWidth;
            float buttonY = 0.03f * screenHeight;
            float buttonYIndent = 0.06f * screenHeight;
            float buttonWidth = 0.8f * screenWidth;
            float buttonHeight = 0.05f * screenHeight;

            // The font size is 0.035 of the height, truncated to an int: 67 on a 1920-pixel
            // screen.
            GUI.skin.button.fontSize = (int)(0.035f * Screen.height);
            
            // The row index times the indent stacks the fourteen buttons; on a 1920-pixel screen
            // the last row starts at 57.6 + 13 * 115.2 = 1555.2 and ends at 1651.2, still on
            // screen.
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 0, buttonWidth, buttonHeight, VibrationType.Standard);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 1, buttonWidth, buttonHeight, VibrationType.Alert);

            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 2, buttonWidth, buttonHeight, VibrationType.Peek);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 3, buttonWidth, buttonHeight, VibrationType.Pop);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 4, buttonWidth, buttonHeight, VibrationType.Cancel);

            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 5, buttonWidth, buttonHeight, VibrationType.TryAgain);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 6, buttonWidth, buttonHeight, VibrationType.Failed);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 7, buttonWidth, buttonHeight, VibrationType.NotificationSuccess);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 8, buttonWidth, buttonHeight, VibrationType.NotificationWarning);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 9, buttonWidth, buttonHeight, VibrationType.NotificationError);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 10, buttonWidth, buttonHeight, VibrationType.ImpactLight);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 11, buttonWidth, buttonHeight, VibrationType.ImpactMedium);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 12, buttonWidth, buttonHeight, VibrationType.ImpactHeavy);
            DrawVibrationButton(buttonX, buttonY + buttonYIndent * 13, buttonWidth, buttonHeight, VibrationType.Selection);
        }
    }
}

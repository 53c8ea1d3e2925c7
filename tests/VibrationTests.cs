/*
 * Checks that TapticEngine from the scene container vibrates only while
 * StatisticsManager.IsVibrationEnabled is set, and that the vibration test screen's buttons work.
 * The flag is set before the scene loads. The second test takes the buttons recorded from one
 * drawn frame, then sends a click at a screen point.
 */
using System.Linq;
using CoreModule.VibrationPlugin;
using CoreModule.VibrationPlugin.DI;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TapticEngine as the scene binds it, and the TestVibration screen.
    /// </summary>
    public class VibrationTests : EngineFixture
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TapticEnginePlaysOnlyWhileVibrationIsEnabled(bool isEnabled)
        {
            StatisticsManager.IsVibrationEnabled = isEnabled;
            var engine = GameScene.Load(1).SceneContext.Container.Resolve<TapticEngine>();

            // The Android call logs its length in milliseconds and the typed call logs haptic
            // feedback. Both logs must follow the flag.
            engine.PlayVibrationAndroid(50);
            engine.PlayVibration(VibrationType.ImpactMedium);

            Assert.Equal(isEnabled, Logged("Vibration: vibrate 50 ms"));
            Assert.Equal(isEnabled, Logged("AndroidManager: haptic feedback"));
        }

        [Theory]
        [InlineData(540f, 100f, true)]   // inside the first button
        [InlineData(540f, 1800f, false)] // below the last one
        public void TheVibrationTestDrawsFourteenButtonsAndAClickPlaysOne(float x, float y, bool isPlayed)
        {
            var commands = Commands.LoadVibrationTest(_ => { });
            Engine.Step();

            var buttons = GUI.LastDrawnButtons;
            Assert.Equal(14, buttons.Count);
            Assert.Equal("- Standard", buttons[0].text);
            Assert.Equal("- Selection", buttons[13].text);
            // Comparing the ToString forms matches the rect at the precision that Rect prints.
            Assert.Equal(new Rect(108f, 57.6f, 864f, 96f).ToString(), buttons[0].rect.ToString());

            // The first data point falls inside button 0 and the second falls below button 13, so
            // only the first should log haptic output.
            commands.Execute($"gui {x} {y}");

            Assert.Equal(isPlayed, Logged("haptic"));
        }
    }
}

/*
 * Drives the GUI manager of a loaded scene and checks screens, the back stack, popups and fade
 * timing. Each test starts from LoadHome, which leaves Home active with its fade-in over. It then
 * calls ShowScreen, ShowPreviousScreen, ShowPopup or DeactivatePopup and advances the engine by a
 * set time. After that it reads ActiveScreen, ActivePopup and each window's CanvasGroup. The last
 * test pins a fade to about half a second, so the 0.6 s waits elsewhere let a fade finish before
 * its result is read.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// GUIManagerBase and BaseGUIControl: windows loaded through Resources, the back stack, popups and the fades.
    /// </summary>
    public class GuiTests : EngineFixture
    {
        /// <summary>
        /// Steps one frame so the scene starts, then runs 0.6 s so that Home's fade-in has ended
        /// before the test acts.
        /// </summary>
        private static GUIManagerBase LoadHome()
        {
            var scene = GameScene.Load(1);
            Engine.Step();
            Engine.Run(0.6f);
            return scene.GUIManager;
        }

        [Fact]
        public void ScreensComeFromResourcesGoBackAndAPopupShowsAndHides()
        {
            var gui = LoadHome();
            var home = gui.ActiveScreen;
            Assert.Equal(ScreenTypes.Home, home.ScreenType);
            // Unity appends "(Clone)" to instantiated objects, so the name shows the screen was
            // created from a prefab rather than placed in the scene.
            Assert.Equal("Home(Clone)", home.name);

            gui.ShowScreen(ScreenTypes.GameOver);
            Engine.Run(0.6f);
            var gameOver = gui.ActiveScreen;
            Assert.Equal(ScreenTypes.GameOver, gameOver.ScreenType);
            Assert.IsType<GameOverScreen>(gameOver);

            gui.ShowPreviousScreen();
            Engine.Run(0.6f);
            // Going back reuses the very Home object instead of creating a new one, and the screen
            // left behind is deactivated.
            Assert.Same(home, gui.ActiveScreen);
            Assert.True(home.gameObject.activeSelf);
            Assert.False(gameOver.gameObject.activeSelf);

            gui.ShowPopup(PopupTypes.Settings);
            var popup = gui.ActivePopup;
            Assert.Equal(PopupTypes.Settings, popup.PopupType);
            Engine.Run(0.6f);
            gui.DeactivatePopup(PopupTypes.Settings);
            // ActivePopup is cleared as soon as DeactivatePopup is called, while the popup object
            // stays active until its fade-out has run.
            Assert.Null(gui.ActivePopup);
            Engine.Run(0.6f);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void AWindowShownAgainWhileItFadesOutStaysShown()
        {
            var gui = LoadHome();
            gui.ShowPopup(PopupTypes.Settings);
            Engine.Run(0.6f);
            gui.DeactivatePopup(PopupTypes.Settings);
            Engine.Run(0.3f);

            // This call lands 0.3 s into the fade-out. The popup must end fully opaque and taking
            // touches, so the earlier fade-out must not finish by hiding it.
            gui.ShowPopup(PopupTypes.Settings);
            Engine.Run(1f);

            var group = gui.ActivePopup.GetComponent<CanvasGroup>();
            Assert.True(group.gameObject.activeSelf);
            Assert.Equal(1f, group.alpha);
            Assert.True(group.blocksRaycasts);
        }

        [Fact]
        public void AWindowHiddenWhileItFadesInBlocksNoTouches()
        {
            var gui = LoadHome();
            gui.ShowPopup(PopupTypes.Settings);
            var group = gui.ActivePopup.GetComponent<CanvasGroup>();
            Engine.Run(0.2f);

            // The popup is hidden 0.2 s into its fade-in. After another 0.4 s both fades are over,
            // and the group must not be left blocking raycasts.
            gui.DeactivatePopup(PopupTypes.Settings);
            Engine.Run(0.4f);

            Assert.False(group.blocksRaycasts);
        }

        [Fact]
        public void AFadeBlocksTouchesForHalfASecondThenTheHiddenScreenIsDeactivated()
        {
            var gui = LoadHome();
            var home = gui.ActiveScreen;
            var homeGroup = home.GetComponent<CanvasGroup>();

            gui.ShowScreen(ScreenTypes.GameOver);
            var group = gui.ActiveScreen.GetComponent<CanvasGroup>();
            // 0.45 s is just short of the half-second fade, so the new screen is only partly
            // opaque and neither screen takes touches yet.
            Engine.Run(0.45f);

            Assert.False(group.blocksRaycasts);
            Assert.False(homeGroup.blocksRaycasts);
            Assert.True(group.alpha > 0.5f && group.alpha < 1f, $"alpha {group.alpha}");
            Assert.True(home.gameObject.activeSelf);

            // This passes the 0.5 s mark, so the new screen is opaque and touchable, and only now
            // is Home deactivated.
            Engine.Run(0.1f);

            Assert.True(group.blocksRaycasts);
            Assert.Equal(1f, group.alpha);
            Assert.False(homeGroup.blocksRaycasts);
            Assert.False(home.gameObject.activeSelf);
        }
    }
}

/*
 * Plays the game through GameScene and Commands: each test loads a scene, clicks or drags through
 * Commands, moves time on with Engine.Step or Engine.Run, then checks screens, popups, the field
 * outline, the enemies and the log. Commands reports each result as a line in output, which DragTo
 * reads back. The field starts as the square from (-5,-5) to (5,5), so the helpers work in world
 * units. Park fixes where the two enemies stand, CutSide picks a drop whose cut is known, and
 * Beyond tells which side of that cut a point lies on. The FindObjectOfType lookups see whichever
 * objects are current, also after a restart.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The game as the player meets it: GameScene and Commands, with the enemies held still where a test needs it.
    /// </summary>
    public class GameFlowTests : EngineFixture
    {
        private readonly List<string> output = new List<string>();
        private GameScene scene;
        private Commands commands;

        private void Start(int seed = 1)
        {
            // One Step after loading lets the scene run before the first command is given.
            scene = GameScene.Load(seed);
            Engine.Step();
            commands = new Commands(scene, output.Add);
        }

        private List<EnemyBall> Enemies => Object.FindObjectOfType<EnemiesController>().Enemies;

        /// <summary>
        /// World positions of the field points in outline order, read anew on each use. A copy
        /// taken earlier therefore stays fixed while this changes.
        /// </summary>
        private List<Vector2> Outline => Object.FindObjectOfType<FieldPointsController>().FieldPoints.Select(x => (Vector2)x.Transform.position).ToList();

        private ActionHandlerGUI OfferedHandler => (ActionHandlerGUI)Object.FindObjectOfType<ActionHandlerGUIController>().Get("actionHandlerGUI");

        /// <summary>
        /// Holds the enemies still at the given world points.
        /// </summary>
        private void Park(params Vector2[] positions)
        {
            // Enemy i goes to positions[i], so there must be no more positions than enemies. Zero
            // velocity keeps each one in place, and one Step lets the engine take in the new
            // places.
            for (var i = 0; i < positions.Length; i++)
            {
                Enemies[i].transform.position = positions[i];
                Enemies[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
            Engine.Step();
        }

        /// <summary>
        /// The side that the offered handler cuts when dropped at twice this vector (1,0), (0,-1), (1,1) or (-1,-1):
        /// a 3-unit strip (30% of the field) for a straight handler, a 3x3 corner (9%) for a bent one.
        /// </summary>
        private Vector2 CutSide()
        {
            // Opposite bullets sum to zero: Up and Down give (1,0) and the cut line x = 2, while
            // Left and Right give (0,-1) and the line y = -2. A bent pair sums to the corner it
            // points into; Up and Right give (1,1), whose cut leaves the corner x > 2, y > 2, 3 by
            // 3.
            var info = OfferedHandler.ActionHandlerItemInfo;
            var first = FieldPointsHelper.GetDirection(info.FirstBulletDirection);
            var sum = first + FieldPointsHelper.GetDirection(info.SecondBulletDirection);
            return sum == Vector2.zero ? new Vector2(Mathf.Abs(first.y), -Mathf.Abs(first.x)) : sum;
        }

        /// <summary>
        /// Drags the offered handler onto the world point.
        /// </summary>
        private bool DragTo(Vector2 world)
        {
            // The world point goes through the game camera to screen coordinates, as a touch would
            // give it. Success is read from the line Commands wrote last.
            commands.Drag(scene.GameCamera.WorldToScreenPoint(world));
            return output.Last().StartsWith("drag: handler placed");
        }

        private static bool Near(Vector2 a, Vector2 b) => (a - b).magnitude < 0.01f;

        /// <summary>
        /// Whether the point lies beyond the cut at twice the side (by more than margin) on each axis the side names.
        /// </summary>
        private static bool Beyond(Vector2 point, Vector2 side, float margin) =>
            (side.x == 0 || (point.x - 2 * side.x) * side.x > margin) && (side.y == 0 || (point.y - 2 * side.y) * side.y > margin);

        /// <summary>
        /// Ends the game: an enemy waits on the path of the first bullet.
        /// </summary>
        private void EndGame()
        {
            var side = CutSide();
            var path = FieldPointsHelper.GetDirection(OfferedHandler.ActionHandlerItemInfo.FirstBulletDirection);
            // For side (1,0) and a first bullet going Up, the drop is at (2,0), one enemy waits at
            // (2,2) on the bullet's way, and the other stands at (-3,0), away from the cut.
            Park(2 * side + 2 * path, -3 * side);
            Assert.True(DragTo(2 * side));
            Engine.Run(1.5f);
        }

        [Fact]
        public void HomeShowsAtStart()
        {
            Start();

            Assert.Equal(ScreenTypes.Home, scene.GUIManager.ActiveScreen.ScreenType);
            Assert.Null(scene.GUIManager.ActivePopup);
        }

        [Fact]
        public void PlayShowsTheGameWithTheSquareFieldEnemiesAndAHandler()
        {
            Start();

            commands.Click("Play");
            Engine.Run(0.5f);

            Assert.Equal(ScreenTypes.Game, scene.GUIManager.ActiveScreen.ScreenType);
            // The square's corners come in this order, from top left downward and round. Positions
            // are rounded because they are floats.
            var corners = new[] { new Vector2(-5, 5), new Vector2(-5, -5), new Vector2(5, -5), new Vector2(5, 5) };
            Assert.Equal(corners, Outline.Select(p => new Vector2(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y))));
            Assert.Equal(2, Enemies.Count);
            // Each enemy starts at speed 2.5, the speed later tests check to see enemies moving
            // again.
            Assert.All(Enemies, x => Assert.Equal(2.5f, x.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
            // The offered handler waits at this GUI position; the refused-drag test expects it
            // back there.
            Assert.Equal(new Vector2(540, 250), (Vector2)OfferedHandler.transform.position);
        }

        [Fact]
        public void DragInsideTheFieldCutsAwayTheSmallerPartAndFillsTheProgressBar()
        {
            Start();
            commands.Click("Play");
            var side = CutSide();
            var info = OfferedHandler.ActionHandlerItemInfo;
            // Both enemies stand apart, three units out on the other side of the centre from the
            // cut, so the cut-off part holds neither of them.
            Park(-3 * side + new Vector2(0.5f, -0.5f), -3 * side + new Vector2(-0.5f, 0.5f));

            Assert.True(DragTo(2 * side));
            Engine.Run(1.5f);

            // Both bullets reached the outline, and the new outline runs through their ends.
            foreach (var direction in new[] { info.FirstBulletDirection, info.SecondBulletDirection })
            {
                var path = FieldPointsHelper.GetDirection(direction);
                // A bullet stops where its coordinate along its path reaches the edge at 5. From
                // (2,0) going Up the end is (2,5); from (2,2) going Right it is (2,2) + (3,0) =
                // (5,2).
                var end = 2 * side + path * (5 - Vector2.Dot(2 * side, path));
                Assert.Contains(Outline, p => Near(p, end));
            }
            Assert.All(Outline, p => Assert.False(Beyond(p, side, 0.01f), $"{p} lies in the removed part"));
            Assert.Equal(2, Enemies.Count);
            var fill = ((Image)Object.FindObjectOfType<SpriteArea.ProgressBar>().Get("fillImage")).fillAmount;
            // A strip removes 30% and the fill is 0.5; a corner removes 9% and the fill is 0.15.
            // Both fills are the removed share divided by 0.6.
            Assert.Equal(side.x == 0 || side.y == 0 ? 0.5f : 0.15f, fill, 2);
        }

        [Fact]
        public void TheLargerPartIsCutAwayWhenTheSmallerHoldsMostEnemies()
        {
            Start();
            commands.Click("Play");
            var side = CutSide();
            // Both enemies stand 3.5 units out, inside the part beyond the cut, so the game keeps
            // that part and removes the larger one.
            Park(3.5f * side + new Vector2(0.5f, -0.5f), 3.5f * side + new Vector2(-0.5f, 0.5f));
            var square = Outline;

            Assert.True(DragTo(2 * side));
            // Steps until the outline first differs from the square, at most 120 times, so the
            // check below sees the first changed outline.
            for (var i = 0; i < 120 && Outline.SequenceEqual(square); i++)
                Engine.Step();

            // The level is complete at once and its zoom has run for one frame.
            Assert.All(Outline, p => Assert.True(Beyond(p, side, -0.05f), $"{p} lies in the removed part"));
            Assert.Equal(2, Enemies.Count);
        }

        [Theory]
        [InlineData(540f, 1600f)] // above the field
        [InlineData(60f, 960f)]   // on the left edge of the outline
        public void DragOutsideTheFieldOrOntoTheOutlineIsRefusedAndTheNextDragWorks(float x, float y)
        {
            Start();
            commands.Click("Play");
            var side = CutSide();
            Park(-3 * side + new Vector2(0.5f, -0.5f), -3 * side + new Vector2(-0.5f, 0.5f));

            // The screen point goes in as given, without the camera.
            commands.Drag(new Vector2(x, y));

            Assert.Equal("drag: placement refused, the handler went back", output.Last());
            // The handler only has to be within 1 unit of its waiting position, not exactly on it.
            Assert.True(((Vector2)OfferedHandler.transform.position - new Vector2(540, 250)).magnitude < 1f);
            Assert.Equal(4, Outline.Count);
            // The outline still has its 4 corners, and a normal drop is then accepted, so the
            // refusal does not block the next drag.
            Assert.True(DragTo(2 * side));
        }

        [Fact]
        public void ADropJustInsideTheOutlineIsPlacedOnTheNearestNode()
        {
            Start();
            commands.Click("Play");
            // The enemies wait in the two left corners, away from the drop near the right edge.
            Park(new Vector2(-4f, 4f), new Vector2(-4f, -4f));

            Assert.True(DragTo(new Vector2(4.93f, 0.03f)));

            // The drop at (4.93, 0.03) must end at (4.9, 0), not on the outline at x = 5.
            Assert.True(Near(new Vector2(4.9f, 0f), Object.FindObjectOfType<ActionHandler>().transform.position));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TapTurnsTheHandlerAQuarterClockwiseOnlyWhenRotationIsOffered(bool isOffered)
        {
            // Rotation is offered once a level has been completed, at random on each spawn.
            StatisticsManager.BestScore = 1;
            // Loads seeds 1, 2, 3 and so on until the offered handler's rotation flag matches.
            // scene is null only before the first load, which makes the loop start.
            for (var seed = 1; scene == null || OfferedHandler.ActionHandlerItemInfo.IsRotationEnabled != isOffered; seed++)
            {
                Start(seed);
                commands.Click("Play");
            }
            var info = OfferedHandler.ActionHandlerItemInfo;
            var before = (info.FirstBulletDirection, info.SecondBulletDirection);

            commands.Tap();
            Engine.Run(1f);

            var clockwise = new Dictionary<BulletDirection, BulletDirection>
            {
                [BulletDirection.Up] = BulletDirection.Right,
                [BulletDirection.Right] = BulletDirection.Down,
                [BulletDirection.Down] = BulletDirection.Left,
                [BulletDirection.Left] = BulletDirection.Up
            };
            var expected = isOffered ? (clockwise[before.Item1], clockwise[before.Item2]) : before;
            Assert.Equal(expected, (info.FirstBulletDirection, info.SecondBulletDirection));
            var angle = ((Transform)OfferedHandler.Get("rotationTransform")).localRotation.eulerAngles.z;
            // A clockwise quarter turn is -90 degrees about z, which Unity reports as 270 in
            // eulerAngles. Without rotation the angle stays 0.
            Assert.Equal(isOffered ? 270f : 0f, angle, 1);
        }

        /// <summary>
        /// Wins level 1 with two cuts beside the enemies, held in a corner; the zoom to level 2 follows the second cut.
        /// </summary>
        private void WinFirstLevel()
        {
            // Both enemies stand in the bottom-left corner, so every cut below keeps that corner.
            var corner = new[] { new Vector2(-4.5f, -4.5f), new Vector2(-4f, -4.5f) };
            // The first cut takes 49% away: a strip or a 7x7 corner is cut off beside the kept corner of the enemies.
            var side = CutSide();
            Park(corner);
            // The sum gives the handler's shape and facing. 1 is side (1,0), cut at x = 0.1,
            // removing the 4.9-wide right strip. -1 is (0,-1), cut at y = 0.1, removing the top. 2
            // is (1,1), removing the 7 by 7 corner from (-2,-2). -2 is (-1,-1): its cut at
            // (2.1,2.1) keeps the 7.1 by 7.1 corner with the enemies and removes the other 49.59%.
            var firstDrop = (side.x + side.y) switch
            {
                1f => new Vector2(0.1f, 0f),
                -1f => new Vector2(0f, 0.1f),
                2f => new Vector2(-2f, -2f),
                _ => new Vector2(2.1f, 2.1f)
            };
            Assert.True(DragTo(firstDrop));
            Engine.Run(1.5f);
            // One cut does not yet finish the level.
            Assert.Equal(1, scene.SceneContext.Container.Resolve<LevelController>().CurrentLevel);
            // The second cut, near the enemies, takes away the part without them.
            Park(corner);
            Assert.True(DragTo(new Vector2(-3f, -3f)));
        }

        /// <summary>
        /// Wins level 1, sets the enemies moving again, and runs into the zoom.
        /// </summary>
        private void RunIntoTheLevelZoom()
        {
            WinFirstLevel();
            // The parked enemies have zero velocity. A slow (0.2, 0) is neither zero nor the 2.5
            // start speed, so a later 2.5 shows that the game set the speed again.
            Enemies.ForEach(x => x.GetComponent<Rigidbody2D>().velocity = new Vector2(0.2f, 0f));
            Engine.Run(0.8f);
            // 0.8 s after the winning drop the level switcher is still switching; the next tests
            // pause or restart at this point.
            Assert.Equal(LevelSwitcherState.Switching, scene.SceneContext.Container.Resolve<LevelSwitcher>().LevelSwitcherState);
        }

        [Fact]
        public void EnoughCutsWinTheLevelAndAHandlerCanBePlacedAfterwards()
        {
            Start();
            commands.Click("Play");
            WinFirstLevel();
            // 4 s covers the zoom to level 2.
            Engine.Run(4f);

            Assert.Equal(2, scene.SceneContext.Container.Resolve<LevelController>().CurrentLevel);
            Assert.Equal(1, StatisticsManager.BestScore);
            var outline = Outline;
            var size = new Vector2(outline.Max(p => p.x) - outline.Min(p => p.x), outline.Max(p => p.y) - outline.Min(p => p.y));
            Assert.True(Mathf.Max(size.x, size.y) > 9.5f, $"the rest was not zoomed up: {size}");
            var points = Object.FindObjectOfType<FieldPointsController>().FieldPoints;
            // Scans a 20 by 20 grid of points 0.5 apart, row by row from (-4.75,-4.75); for
            // example i = 21 gives (-4.25,-4.25). It takes the first point whose 0.3 neighbours in
            // the four directions also lie inside, so the drop falls well within the new outline.
            var inside = Enumerable.Range(0, 400).Select(i => new Vector2(-4.75f + i % 20 * 0.5f, -4.75f + i / 20 * 0.5f))
                .First(p => new[] { Vector2.zero, Vector2.up, Vector2.down, Vector2.left, Vector2.right }.All(d => FieldPointsHelper.IsPointInPolygon(points, p + 0.3f * d)));
            Assert.True(DragTo(inside));
        }

        [Fact]
        public void AnEnemyTouchingATrailEndsTheGameWithTheScoreAndTheRateUsPopup()
        {
            Start();
            commands.Click("Play");

            EndGame();

            Assert.Equal(ScreenTypes.GameOver, scene.GUIManager.ActiveScreen.ScreenType);
            var texts = scene.GUIManager.ActiveScreen.GetComponentsInChildren<TextMeshProUGUI>().Select(x => x.text);
            Assert.Contains("Score: 0", texts);
            Assert.Equal(PopupTypes.RateUs, scene.GUIManager.ActivePopup.PopupType);
            Assert.True(Logged("Vibration: vibrate 200 ms"));
        }

        [Theory]
        [InlineData("Play", ScreenTypes.Game)]
        [InlineData("ToMainMenu", ScreenTypes.Home)]
        public void GameOverButtonsStartANewGameOrGoHome(string button, ScreenTypes expected)
        {
            // Marks the rating as done, so no rating popup is expected at this game over.
            StatisticsManager.IsRateUsCompleted = true;
            Start();
            commands.Click("Play");
            EndGame();
            var oldEnemies = Object.FindObjectOfType<EnemiesController>();
            // The game over removes the enemies' controller, so finding one after the click shows
            // that a new game began.
            Assert.Null(oldEnemies);

            commands.Click(button);

            Assert.Equal(expected, scene.GUIManager.ActiveScreen.ScreenType);
            var enemies = Object.FindObjectOfType<EnemiesController>();
            Assert.Equal(expected == ScreenTypes.Game, enemies != null && enemies.Enemies.Count == 2);
        }

        [Fact]
        public void ARestartAfterAGameOverStartsANewGameWithoutReportingOneBrokenOff()
        {
            StatisticsManager.IsRateUsCompleted = true;
            Start();
            commands.Click("Play");
            EndGame();

            // Restart is called on the controller directly, not through a button.
            Object.FindObjectOfType<GameController>().Restart();
            Engine.Step();

            Assert.False(Logged("game_broken_off"));
            Assert.Equal(2, Enemies.Count);
            Assert.Equal(4, Outline.Count);
        }

        [Theory]
        [InlineData("Star", 3, false, false)]
        [InlineData("Star", 4, true, false)]
        [InlineData("Cancel", 1, false, true)]
        public void RatingClosesRateUsOpensTheStoreForFourStarsAndIsAskedOnce(string button, int number, bool isStoreOpened, bool isAskedAgain)
        {
            Start();
            commands.Click("Play");
            EndGame();

            commands.Click(button, number);
            // 0.6 s lets the popup close.
            Engine.Run(0.6f);

            Assert.Null(scene.GUIManager.ActivePopup);
            // Only four stars log the store page; three stars and Cancel do not.
            Assert.Equal(isStoreOpened, Logged("Application.OpenURL: market://details?id="));
            commands.Click("Play");
            EndGame();
            Assert.Equal(ScreenTypes.GameOver, scene.GUIManager.ActiveScreen.ScreenType);
            // A star rating, three or four, ends the asking; Cancel leaves the popup to be asked
            // again at the next game over.
            Assert.Equal(isAskedAgain, scene.GUIManager.ActivePopup != null);
        }

        [Fact]
        public void ShareSharesTheAppLinkWithTheBestScore()
        {
            // This best score is the figure expected in the shared text.
            StatisticsManager.BestScore = 3;
            StatisticsManager.IsRateUsCompleted = true;
            Start();
            commands.Click("Play");
            EndGame();

            commands.Click("Share");

            Assert.True(Logged("Facebook: share link https://example.com/app"));
            Assert.True(Logged("My best score is 3"));
            Assert.True(Logged("Share of the best score: done"));
        }

        [Theory]
        [InlineData("click Continue")]
        [InlineData("key escape")]
        public void SettingsFromTheGamePausesTheEnemiesAndContinueResumesThem(string resume)
        {
            Start();
            commands.Click("Play");
            Engine.Run(0.5f);
            var velocities = Enemies.Select(x => x.GetComponent<Rigidbody2D>().velocity).ToList();

            commands.Click("Settings");
            // Positions are taken after the popup opens. A second later they must be unchanged, so
            // the enemies are stopped, not just slowed.
            var positions = Enemies.Select(x => (Vector2)x.transform.position).ToList();
            Engine.Run(1f);

            Assert.Equal(PopupTypes.Settings, scene.GUIManager.ActivePopup.PopupType);
            Assert.All(Enemies, x => Assert.Equal(Vector2.zero, x.GetComponent<Rigidbody2D>().velocity));
            Assert.Equal(positions, Enemies.Select(x => (Vector2)x.transform.position));

            commands.Execute(resume);
            Engine.Run(0.1f);

            Assert.Null(scene.GUIManager.ActivePopup);
            Assert.All(Enemies, x => Assert.Equal(2.5f, x.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
            Assert.NotEqual(positions, Enemies.Select(x => (Vector2)x.transform.position));
        }

        [Fact]
        public void APauseDuringTheLevelZoomResumesTheEnemiesOnceBothAreOver()
        {
            Start();
            commands.Click("Play");
            RunIntoTheLevelZoom();

            commands.Click("Settings");
            Engine.Run(0.5f);
            commands.Click("Continue");
            // The pause ends first and the zoom runs out within the 4 s. The enemies must end at
            // 2.5, not at the 0.2 they were given.
            Engine.Run(4f);

            Assert.Equal(2, scene.SceneContext.Container.Resolve<LevelController>().CurrentLevel);
            Assert.All(Enemies, x => Assert.Equal(2.5f, x.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
        }

        [Fact]
        public void ARestartDuringTheLevelZoomLeavesTheNextGameOpenToDrops()
        {
            Start();
            commands.Click("Play");
            RunIntoTheLevelZoom();

            commands.Click("Settings");
            commands.Click("Restart");
            // The run goes past the time the old zoom needed, and the new game must still accept a
            // drop after it.
            Engine.Run(3f);

            Assert.True(DragTo(2 * CutSide()));
        }

        [Fact]
        public void RestartFromSettingsStartsANewGame()
        {
            Start();
            commands.Click("Play");
            var oldEnemies = Object.FindObjectOfType<EnemiesController>();
            var side = CutSide();
            Park(-3 * side + new Vector2(0.5f, -0.5f), -3 * side + new Vector2(-0.5f, 0.5f));
            // One cut is made first, so the restart has a cut outline to put back to the square.
            Assert.True(DragTo(2 * side));
            Engine.Run(1.5f);

            commands.Click("Settings");
            commands.Click("Restart");

            Assert.Null(scene.GUIManager.ActivePopup);
            // oldEnemies is a reference held from before. Unity's == on UnityEngine.Object is true
            // for a destroyed object, which Assert.Null would not see.
            Assert.True(oldEnemies == null);
            Assert.Equal(4, Outline.Count);
            Assert.All(Enemies, x => Assert.Equal(2.5f, x.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
            Assert.NotNull(OfferedHandler);
        }

        [Fact]
        public void TheBackKeyWhileSettingsFadesAfterARestartLeavesTheNewEnemiesMoving()
        {
            Start();
            commands.Click("Play");
            commands.Click("Settings");
            commands.Click("Restart");
            // The Restart click leaves the settings popup fading; 0.2 s in, the escape key arrives
            // while it is still fading.
            Engine.Run(0.2f);

            commands.Execute("key escape");
            Engine.Run(0.1f);

            Assert.All(Enemies, x => Assert.Equal(2.5f, x.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
        }

        [Fact]
        public void BackClosesTheSettingsOpenedFromHome()
        {
            Start();

            commands.Click("Settings");
            Assert.Equal(PopupTypes.Settings, scene.GUIManager.ActivePopup.PopupType);
            // From Home there is no game to continue, so the Continue button is hidden.
            Assert.False(scene.GUIManager.ActivePopup.transform.Find("Continue").gameObject.activeSelf);
            commands.Click("Back");

            Assert.Null(scene.GUIManager.ActivePopup);
            Assert.Equal(ScreenTypes.Home, scene.GUIManager.ActiveScreen.ScreenType);
        }

        [Fact]
        public void SoundAndVibrationSwitchesStayFlippedAfterARestart()
        {
            Start();
            commands.Click("Settings");
            // Starting fresh, each click turns its switch off, as the labels read later show.
            commands.Click("Sounds");
            commands.Click("Vibration");

            // The program starts again on the same files.
            Engine.Reset();
            // Only PlayerPrefs.txt is copied into a new folder, so the restarted program can take
            // the switches from nothing else there.
            var copy = DataFolder + "-restarted";
            System.IO.Directory.CreateDirectory(copy);
            System.IO.File.Copy(System.IO.Path.Combine(DataFolder, "PlayerPrefs.txt"), System.IO.Path.Combine(copy, "PlayerPrefs.txt"));
            Application.persistentDataPath = copy;
            try
            {
                Start();
                commands.Click("Settings");

                var labels = scene.GUIManager.ActivePopup.GetComponentsInChildren<TextMeshProUGUI>().ToDictionary(x => x.name, x => x.text);
                Assert.Equal("off", labels["SoundsLabel"]);
                Assert.Equal("off", labels["VibrationLabel"]);
                Assert.False(StatisticsManager.IsSoundsEnabled);
                Assert.False(StatisticsManager.IsVibrationEnabled);
            }
            finally
            {
                // The copy sits beside DataFolder, not inside it, so the fixture would not delete
                // it; it is removed here after the engine is emptied.
                Engine.Reset();
                System.IO.Directory.Delete(copy, true);
            }
        }
    }
}

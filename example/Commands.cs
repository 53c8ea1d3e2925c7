/*
 * Turns typed command lines into frames and simulated touches against either the loaded GameScene
 * or the vibration test screen, and prints what is currently visible. Execute splits a line into
 * words, dispatches on the first one, and catches argument, index and format errors so that a bad
 * line prints the help text and the session continues. Each input command ends by stepping the
 * engine at least once, so the press has been processed before the next command runs. Click, Drag,
 * Tap and Show look up their targets among live objects on every call instead of keeping
 * references. Scene is null only in vibration test mode; there Show lists the immediate-mode GUI
 * buttons instead.
 */
using System;
using System.Globalization;
using System.Linq;
using CoreModule.VibrationPlugin.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The commands a user types: they run frames and deliver input as a phone would, and show what is on screen.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Printed after an unknown command word and after every error that Execute catches.
        /// </summary>
        public const string Help = "commands: wait SECONDS | click NAME [N] | drag X Y | tap | key escape | show | gui X Y | quit";

        /// <summary>
        /// Seconds Click keeps stepping frames while the chosen button cannot yet take touches.
        /// </summary>
        private const float ClickPatience = 1f;
        /// <summary>
        /// Seconds Drag keeps stepping after the release while it waits for the placement event.
        /// </summary>
        private const float PlacementWait = 1.2f;
        /// <summary>
        /// Number of pointer moves between the press and the target, one frame each.
        /// </summary>
        private const int DragFrames = 12;

        private readonly Action<string> output;

        public Commands(GameScene scene, Action<string> output = null)
        {
            Scene = scene;
            // Without a callback, all messages go to the console.
            this.output = output ?? Console.WriteLine;
        }

        public GameScene Scene { get; }

        /// <summary>
        /// Loads the TestVibration scene instead of the game: a camera and the vibration test screen.
        /// </summary>
        public static Commands LoadVibrationTest(Action<string> output = null)
        {
            // Clears whatever an earlier load created, so the test screen is the only content.
            Engine.Reset();
            var screen = new GameObject("TestVibration");
            screen.AddComponent<Camera>();
            screen.AddComponent<TestVibration>();
            // A null Scene marks test mode: Click then skips popup filtering and Show lists
            // GUI.LastDrawnButtons.
            return new Commands(null, output);
        }

        /// <summary>
        /// Runs one command line; false when the user quits.
        /// </summary>
        public bool Execute(string line)
        {
            // RemoveEmptyEntries keeps repeated spaces from producing empty words; blank lines and
            // lines starting with # are skipped but keep the loop running.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return true;
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "quit":
                        return false;
                    case "wait":
                        Engine.Run(Number(words, 1));
                        break;
                    case "click":
                        // The optional count is parsed as a float and truncated, so "click Play
                        // 2.7" picks the second match; a missing name raises
                        // IndexOutOfRangeException, which is reported below.
                        Click(words[1], words.Length > 2 ? (int)Number(words, 2) : 1);
                        break;
                    case "drag":
                        Drag(new Vector2(Number(words, 1), Number(words, 2)));
                        break;
                    case "tap":
                        Tap();
                        break;
                    case "key":
                        // Case-insensitive parsing, so "key escape" matches KeyCode.Escape.
                        if (!Enum.TryParse<KeyCode>(words[1], true, out var key))
                            throw new ArgumentException("unknown key " + words[1]);
                        Input.PressKey(key);
                        // One frame, so the pressed key is seen by the components during an
                        // update.
                        Engine.Step();
                        break;
                    case "gui":
                        GUI.Click(new Vector2(Number(words, 1), Number(words, 2)));
                        Engine.Step();
                        break;
                    case "show":
                        Show();
                        break;
                    default:
                        output("unknown command; " + Help);
                        break;
                }
            }
            catch (Exception exception) when (exception is ArgumentException || exception is IndexOutOfRangeException || exception is FormatException)
            {
                // Exceptions of any other type are not caught here and leave Execute.
                output($"{words[0]}: {exception.Message}; {Help}");
            }
            return true;
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same in every locale; a missing word throws
        /// IndexOutOfRangeException and bad text throws FormatException, both reported by Execute.
        /// </summary>
        private static float Number(string[] words, int index) => float.Parse(words[index], CultureInfo.InvariantCulture);

        /// <summary>
        /// Instantiated copies carry a "(Clone)" suffix; stripping it lets typed names match the
        /// names the scene builder gave.
        /// </summary>
        private static string BaseName(Object obj) => obj.name.Replace("(Clone)", string.Empty);

        /// <summary>
        /// A null window counts as containing nothing, so with no active screen every button sorts
        /// equally.
        /// </summary>
        private static bool IsIn(Component component, Component window) => window != null && component.transform.IsChildOf(window.transform);

        /// <summary>
        /// A button takes touches only if it is interactable and no CanvasGroup on it or on any
        /// ancestor has blocksRaycasts switched off.
        /// </summary>
        private static bool IsTouchable(Button button) =>
            button.interactable && button.GetComponentsInParentChain<CanvasGroup>().All(x => x.blocksRaycasts);

        /// <summary>
        /// Taps the active button of that name (the Nth when several are shown): while a popup is shown only its own,
        /// as its full-screen blocker takes the other taps; else the screen's first.
        /// A button whose window is still fading blocks touches, so the tap waits up to a second for it.
        /// </summary>
        public void Click(string name, int number = 1)
        {
            // With a popup shown, only buttons inside it are candidates.
            var popup = Scene?.GUIManager.ActivePopup;
            // OrderBy is stable: buttons of the active screen come first in their found order,
            // then all others; for two "Settings" buttons, number 1 is the one on the active
            // screen.
            var buttons = Object.FindObjectsOfType<Button>()
                .Where(x => string.Equals(BaseName(x), name, StringComparison.OrdinalIgnoreCase) && (popup == null || IsIn(x, popup)))
                .OrderBy(x => IsIn(x, Scene?.GUIManager.ActiveScreen) ? 0 : 1)
                .ToList();
            // A count of zero or less passes this test and reaches the list indexer, whose
            // ArgumentOutOfRangeException Execute reports as an argument error.
            if (buttons.Count < number)
            {
                output($"click: no active button {name}" + (number > 1 ? $" number {number}" : string.Empty));
                return;
            }
            var button = buttons[number - 1];
            // Steps one frame at a time, at most about ClickPatience divided by DefaultFrameTime
            // frames, until the button becomes touchable.
            for (var waited = 0f; !IsTouchable(button) && waited < ClickPatience; waited += Engine.DefaultFrameTime)
                Engine.Step();
            if (!IsTouchable(button))
            {
                output($"click: {name} does not take touches now");
                return;
            }
            // Calls the listeners directly instead of sending a pointer event, then steps a frame
            // so their effects are processed.
            button.onClick.Invoke();
            Engine.Step();
        }

        /// <summary>
        /// Null when no ActionHandlerGUIController exists, or when its actionHandlerGUI field, read
        /// through Get, holds no ActionHandlerGUI.
        /// </summary>
        private ActionHandlerGUI OfferedHandler()
        {
            var controller = Object.FindObjectOfType<ActionHandlerGUIController>();
            return controller == null ? null : controller.Get("actionHandlerGUI") as ActionHandlerGUI;
        }

        /// <summary>
        /// Presses on the offered handler, drags it so that it ends at the screen pixel target, releases it,
        /// and waits until it is placed or has gone back.
        /// </summary>
        public void Drag(Vector2 target)
        {
            var handler = OfferedHandler();
            if (handler == null)
            {
                output("drag: no handler is offered");
                return;
            }
            // Needs Scene, so this path is meant for the game scene.
            var settings = Scene.GameSettings.ActionHandlersControllerSettings;
            // The handler lives on the GUI, whose camera maps world units to screen pixels, so its
            // position serves directly as the press point.
            Vector2 start = handler.transform.position;
            // The handler rides above the pointer, lifted by ShiftY times the share of DistanceToFullShift dragged.
            var pointer = target;
            // Solves pointer = target - up·ShiftY·clamp01(|pointer - start| / DistanceToFullShift)
            // by repeating it. With the scene's 80 and 100, a target 300 px above start settles on
            // a pointer 80 px below the target; for a target 50 px above, each pass scales the
            // error by 0.8, so twenty passes land near 27.8 px above start.
            for (var i = 0; i < 20; i++)
                pointer = target - Vector2.up * settings.ShiftY * Mathf.Clamp01((pointer - start).magnitude / settings.DistanceToFullShift);

            // The static event is subscribed before the press and removed after the wait, so
            // repeated drags do not stack listeners.
            var isPlaced = false;
            Action<Vector2> onPlaced = _ => isPlaced = true;
            ActionHandlerGUIController.OnActionHandlerSuccessPlaced += onPlaced;
            // Presses at the handler's own position and steps a frame so the press registers
            // before any movement.
            Input.SetPointer(true, start);
            Engine.Step();
            // Starts at 1 so the last move lands exactly on pointer; each move gets its own frame.
            for (var i = 1; i <= DragFrames; i++)
            {
                Input.SetPointer(true, Vector2.Lerp(start, pointer, (float)i / DragFrames));
                Engine.Step();
            }
            Input.SetPointer(false, pointer);
            Engine.Step();
            // Stops early once the placement event has fired; otherwise gives up after
            // PlacementWait seconds.
            for (var waited = 0f; !isPlaced && waited < PlacementWait; waited += Engine.DefaultFrameTime)
                Engine.Step();
            ActionHandlerGUIController.OnActionHandlerSuccessPlaced -= onPlaced;
            // Reports the requested target, not the pointer position, since the handler rides
            // above the pointer.
            output(isPlaced ? $"drag: handler placed at {Pixel(target)}" : "drag: placement refused, the handler went back");
        }

        /// <summary>
        /// Presses and releases on the offered handler without moving: a tap.
        /// </summary>
        public void Tap()
        {
            var handler = OfferedHandler();
            if (handler == null)
            {
                output("tap: no handler is offered");
                return;
            }
            // Press and release at the same point with no move frames in between, so the handler
            // sees a tap, not a drag.
            Vector2 position = handler.transform.position;
            Input.SetPointer(true, position);
            Engine.Step();
            Input.SetPointer(false, position);
            Engine.Step();
            // Read after the release, so the directions shown include any rotation the tap caused.
            var info = handler.ActionHandlerItemInfo;
            output(info.IsRotationEnabled
                ? $"tap: the handler now shoots {info.FirstBulletDirection} and {info.SecondBulletDirection}"
                : "tap: rotation is not offered for this handler");
        }

        /// <summary>
        /// Rounds each coordinate to the nearest whole pixel for printing.
        /// </summary>
        private static string Pixel(Vector2 position) => $"({Mathf.RoundToInt(position.x)}, {Mathf.RoundToInt(position.y)})";

        /// <summary>
        /// Prints the active screen and popup, their texts and button names, level and scores, then
        /// progress, field outline, enemies and the offered handler when each exists.
        /// </summary>
        public void Show()
        {
            if (Scene == null)
            {
                // In test mode only the GUI buttons of the last drawn frame are listed, with their
                // pixel bounds.
                foreach (var (rect, text) in GUI.LastDrawnButtons)
                    output($"gui button '{text}' at x {rect.x:F0}..{rect.x + rect.width:F0}, y {rect.y:F0}..{rect.y + rect.height:F0}");
                return;
            }
            var gui = Scene.GUIManager;
            output($"screen: {(gui.ActiveScreen != null ? gui.ActiveScreen.ScreenType.ToString() : "none")}, popup: {(gui.ActivePopup != null ? gui.ActivePopup.PopupType.ToString() : "none")}");
            // Null windows are dropped, so a missing popup adds nothing to the lists.
            var windows = new Component[] { gui.ActiveScreen, gui.ActivePopup }.Where(x => x != null);
            // Disabled labels and empty texts are left out.
            var texts = windows.SelectMany(x => x.GetComponentsInChildren<TextMeshProUGUI>()).Where(x => x.enabled && !string.IsNullOrEmpty(x.text));
            output("texts: " + string.Join(" | ", texts.Select(x => $"{BaseName(x)}: {x.text}")));
            // Distinct collapses buttons that share a name into one entry.
            var buttons = windows.SelectMany(x => x.GetComponentsInChildren<Button>()).Select(BaseName).Distinct();
            output("buttons: " + string.Join(", ", buttons));

            // Resolved from the context container, so the context must have installed its
            // bindings.
            var level = Scene.SceneContext.Container.Resolve<LevelController>();
            output($"level: {level.CurrentLevel}, best score: {StatisticsManager.BestScore}, last score: {StatisticsManager.PrevScore}");

            var progressBar = Object.FindObjectOfType<SpriteArea.ProgressBar>();
            if (progressBar != null)
                output($"progress: {((Image)progressBar.Get("fillImage")).fillAmount:F2}");
            var points = Object.FindObjectOfType<FieldPointsController>();
            if (points != null)
                output("field outline (screen px): " + string.Join(" ", points.FieldPoints.Select(x => Pixel(Scene.GameCamera.WorldToScreenPoint(x.Transform.position)))));
            var enemies = Object.FindObjectOfType<EnemiesController>();
            if (enemies != null)
                output("enemies (screen px): " + string.Join(" ", enemies.Enemies.Select(x => Pixel(Scene.GameCamera.WorldToScreenPoint(x.transform.position)))));
            var handler = OfferedHandler();
            if (handler != null)
            {
                var info = handler.ActionHandlerItemInfo;
                output($"handler: at {Pixel(handler.transform.position)}, shoots {info.FirstBulletDirection} and {info.SecondBulletDirection}, rotation {(info.IsRotationEnabled ? "offered" : "not offered")}");
            }
        }
    }

    internal static class ComponentExtensions
    {
        /// <summary>
        /// The components of type T on the object and on each of its parents.
        /// </summary>
        public static T[] GetComponentsInParentChain<T>(this Component component)
        {
            // Walks from the component's own transform up to the root; each level adds at most its
            // first T, nearest first, and the array is empty when none is found.
            var found = new System.Collections.Generic.List<T>();
            for (var current = component.transform; current != null; current = current.parent)
            {
                var item = current.GetComponent<T>();
                if (item != null)
                    found.Add(item);
            }
            return found.ToArray();
        }
    }
}

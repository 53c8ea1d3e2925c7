// Stand-in for the Unity engine's player loop, written for this project: the host (example/, tests/) calls
// Engine.Step to run one frame. Order: Start for new scripts, FixedUpdate and 2D physics at the fixed 0.02 s,
// Update, coroutines, tweens, OnGUI, end-of-frame coroutines, then the objects destroyed during the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float DefaultFrameTime = 1f / 60f;

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        private static float fixedTimeAccumulator;

        public static int FrameCount { get; private set; }

        // Implemented by the 2D physics and the tween parts of the stand-ins.
        static partial void StepPhysics();
        static partial void StepTweens(float deltaTime);
        static partial void ResetPhysics();
        static partial void ResetTweens();

        /// <summary>
        /// Runs one frame of deltaTime seconds.
        /// </summary>
        public static void Step(float deltaTime = DefaultFrameTime)
        {
            FrameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount = FrameCount;
            Input.BeginFrame();

            CallStarts();

            fixedTimeAccumulator += Time.deltaTime;
            var frameDelta = Time.deltaTime;
            // No cap applies. Unity clamps a frame's time to Time.maximumDeltaTime (a third of a
            // second by default), but here every step owed runs, so Step(1f) gives about fifty
            // FixedUpdate and physics steps.
            while (fixedTimeAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTimeAccumulator -= Time.fixedDeltaTime;
                // Only deltaTime switches to the fixed step, and Time.time keeps the frame's
                // value. Inside FixedUpdate, Unity's Time.time returns fixedTime.
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                StepPhysics();
            }
            Time.deltaTime = frameDelta;

            // No LateUpdate is sent here. Unity calls it after Update and after the coroutines
            // that yielded null.
            Broadcast("Update");
            RunCoroutines(false);
            StepTweens(Time.deltaTime);
            GUI.BeginPass();
            // OnGUI runs once a frame here. Unity calls it once for each GUI event, often several
            // times in one frame.
            Broadcast("OnGUI");
            GUI.EndPass();
            RunCoroutines(true);
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        /// <summary>
        /// Runs frames of frameTime until the given number of seconds has passed.
        /// </summary>
        public static void Run(float seconds, float frameTime = DefaultFrameTime)
        {
            var frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
            for (var i = 0; i < frames; i++)
                Step(frameTime);
        }

        /// <summary>
        /// Destroys every object (with their OnDisable and OnDestroy) and clears time, input, coroutines, tweens,
        /// physics and Resources, so that a host can load a new scene.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in gameObjects.Where(x => x.transform.parent == null).ToList())
                DestroyNow(root);
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            ResetPhysics();
            ResetTweens();
            Resources.Clear();
            Input.Reset();
            GUI.Reset();
            Time.Reset();
            fixedTimeAccumulator = 0;
            FrameCount = 0;
        }

        internal static IEnumerable<GameObject> AllGameObjects() => gameObjects.ToArray();

        internal static void Register(GameObject gameObject) => gameObjects.Add(gameObject);

        internal static void Register(Component component)
        {
            if (component is Behaviour behaviour)
                behaviours.Add(behaviour);
        }

        internal static void OnComponentAdded(Component component)
        {
            Register(component);
            if (component is Behaviour behaviour && component.gameObject.activeInHierarchy)
                Awaken(behaviour);
        }

        private static void Awaken(Behaviour behaviour)
        {
            if (!behaviour.isAwoken)
            {
                behaviour.isAwoken = true;
                Invoke(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.isEnableCalled && Object.IsAlive(behaviour) && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.isEnableCalled = true;
                Invoke(behaviour, "OnEnable");
            }
        }

        private static void Disable(Behaviour behaviour)
        {
            if (behaviour.isEnableCalled)
            {
                behaviour.isEnableCalled = false;
                Invoke(behaviour, "OnDisable");
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour, bool enabled)
        {
            if (!Object.IsAlive(behaviour) || !behaviour.gameObject.activeInHierarchy)
                return;
            if (enabled)
                Awaken(behaviour);
            else
                Disable(behaviour);
        }

        private static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
            {
                foreach (var gameObject in Tree(child.gameObject))
                    yield return gameObject;
            }
        }

        internal static void ActivateTree(GameObject root)
        {
            foreach (var gameObject in Tree(root).ToList())
            {
                foreach (var behaviour in gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (Object.IsAlive(behaviour) && gameObject.activeInHierarchy)
                        Awaken(behaviour);
                }
            }
        }

        internal static void DeactivateTree(GameObject root)
        {
            foreach (var gameObject in Tree(root).ToList())
            {
                foreach (var behaviour in gameObject.components.OfType<Behaviour>().ToList())
                    Disable(behaviour);
                coroutines.RemoveAll(x => x.owner.gameObject == gameObject);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            // These assets are marked destroyed at once, with no OnDisable or OnDestroy. Unity
            // delays every Object.Destroy until after the current Update loop, and it calls those
            // messages on a ScriptableObject.
            if (obj is ScriptableObject || obj is Sprite || obj is Texture2D || obj is AudioClip)
            {
                obj.isDestroyed = true;
                return;
            }
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        private static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
                return;
            // A Transform passed here is ignored without a message. Unity refuses to destroy a
            // Transform component and logs an error.
            if (obj is GameObject gameObject)
            {
                var tree = Tree(gameObject).ToList();
                if (gameObject.activeInHierarchy)
                    DeactivateTree(gameObject);
                foreach (var member in tree)
                {
                    foreach (var behaviour in member.components.OfType<Behaviour>().Where(x => x.isAwoken && Object.IsAlive(x)).ToList())
                        Invoke(behaviour, "OnDestroy");
                }
                gameObject.transform.Attach(null);
                foreach (var member in tree)
                {
                    member.isDestroyed = true;
                    foreach (var component in member.components)
                        Forget(component);
                    gameObjects.Remove(member);
                }
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is Behaviour behaviour)
                {
                    Disable(behaviour);
                    if (behaviour.isAwoken)
                        Invoke(behaviour, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                Forget(component);
            }
            else if (!(obj is Transform))
            {
                obj.isDestroyed = true;
            }
        }

        private static void Forget(Component component)
        {
            component.isDestroyed = true;
            if (component is Behaviour behaviour)
                behaviours.Remove(behaviour);
            coroutines.RemoveAll(x => ReferenceEquals(x.owner, component));
        }

        private static void CallStarts()
        {
            foreach (var behaviour in behaviours.ToList())
            {
                if (!behaviour.isStarted && Object.IsAlive(behaviour) && behaviour.isActiveAndEnabled)
                {
                    behaviour.isStarted = true;
                    // A Start that returns IEnumerator is only called, so its body never runs.
                    // Unity runs such a Start as a coroutine.
                    Invoke(behaviour, "Start");
                }
            }
        }

        private static void Broadcast(string methodName)
        {
            foreach (var behaviour in behaviours.ToList())
            {
                var method = FindMethod(behaviour.GetType(), methodName, 0);
                if (method != null && behaviour.isStarted && Object.IsAlive(behaviour) && behaviour.isActiveAndEnabled)
                    Call(behaviour, method);
            }
        }

        /// <summary>
        /// Calls a one-argument message (such as OnTriggerEnter2D) on every script of the object that declares it.
        /// </summary>
        internal static void SendMessage(GameObject gameObject, string methodName, object argument)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (Object.IsAlive(behaviour))
                    Invoke(behaviour, methodName, argument);
            }
        }

        internal static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
        {
            var key = (type, methodName, parameterCount);
            if (methodCache.TryGetValue(key, out var method))
                return method;
            for (var current = type; current != null && method == null; current = current.BaseType)
            {
                method = current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == parameterCount);
            }
            return methodCache[key] = method;
        }

        /// <summary>
        /// Calls an engine message if the object declares it; an exception is logged, as the engine does.
        /// </summary>
        internal static void Invoke(object target, string methodName, params object[] arguments)
        {
            var method = FindMethod(target.GetType(), methodName, arguments.Length);
            if (method != null)
                Call(target, method, arguments);
        }

        private static void Call(object target, MethodInfo method, params object[] arguments)
        {
            try
            {
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException ?? exception);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // No check is made that the owner's object is active. Unity refuses with an error to
            // start a coroutine on an inactive object.
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null)
                return;
            coroutine.finished = true;
            coroutines.Remove(coroutine);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.finished || !coroutines.Contains(coroutine))
                    continue;
                var waiting = coroutine.waitingFor;
                var ready = endOfFrame
                    ? waiting is WaitForEndOfFrame
                    : waiting == null && coroutine.lastAdvanceFrame < FrameCount ||
                      waiting is Coroutine other && other.finished;
                if (ready)
                    Advance(coroutine);
            }
        }

        private static void Advance(Coroutine coroutine)
        {
            coroutine.lastAdvanceFrame = FrameCount;
            while (coroutine.stack.Count > 0)
            {
                var routine = coroutine.stack.Peek();
                bool hasNext;
                try
                {
                    hasNext = routine.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    StopCoroutine(coroutine);
                    return;
                }
                if (!hasNext)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                switch (routine.Current)
                {
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    case Coroutine _:
                    case WaitForEndOfFrame _:
                        coroutine.waitingFor = routine.Current;
                        return;
                    default:
                        coroutine.waitingFor = null;
                        return;
                }
            }
            StopCoroutine(coroutine);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = fixedTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Only None and Escape exist here. Unity's KeyCode has an entry for every key, and there
    /// Escape is 27 rather than 1.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape
    }

    /// <summary>
    /// Input as the host sets it before each frame: keys pressed for the next frame, and the pointer (the
    /// first mouse button or the first touch) with its screen position.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool pointerHeld;
        private static bool pointerWasHeld;
        private static bool pointerDown;
        private static bool pointerUp;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is modelled, so buttons 1 and 2 always read false. Unity reports the right
        /// and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pointerDown;
        public static bool GetMouseButton(int button) => button == 0 && pointerHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && pointerUp;

        /// <summary>
        /// Host: the key counts as pressed during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        /// <summary>
        /// Host: the pointer's state for the next frame.
        /// </summary>
        public static void SetPointer(bool held, Vector2 screenPosition)
        {
            pointerHeld = held;
            mousePosition = new Vector3(screenPosition.x, screenPosition.y, 0);
        }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            pointerDown = pointerHeld && !pointerWasHeld;
            pointerUp = !pointerHeld && pointerWasHeld;
        }

        internal static void EndFrame()
        {
            pointerWasHeld = pointerHeld;
            keysDown.Clear();
            pointerDown = pointerUp = false;
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            keysDown.Clear();
            pointerHeld = pointerWasHeld = pointerDown = pointerUp = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Set by the host; a phone's portrait screen by default.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}

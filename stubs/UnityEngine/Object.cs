// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject. Written from the game's calls; destroyed objects compare equal to null as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        internal bool isDestroyed;
        private readonly int instanceId = ++nextInstanceId;
        private string nameValue;

        /// <summary>
        /// A component's name is its GameObject's name.
        /// </summary>
        public string name
        {
            get => this is Component component && !ReferenceEquals(component.gameObjectInternal, null) ? component.gameObjectInternal.nameValue : nameValue;
            set
            {
                if (this is Component component && !ReferenceEquals(component.gameObjectInternal, null))
                    component.gameObjectInternal.nameValue = value;
                else
                    nameValue = value;
            }
        }

        public int GetInstanceID() => instanceId;

        internal static bool IsAlive(Object obj) => !ReferenceEquals(obj, null) && !obj.isDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            var aliveA = IsAlive(a);
            var aliveB = IsAlive(b);
            if (!aliveA || !aliveB)
                return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => IsAlive(obj);

        public override bool Equals(object other) => other is Object obj ? this == obj : other == null && !IsAlive(this);

        public override int GetHashCode() => instanceId;

        /// <summary>
        /// The name is followed by the short type name, as in "Player (Transform)", unlike Unity,
        /// which writes the full type name, as in "Player (UnityEngine.Transform)".
        /// </summary>
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Cloner.Instantiate(original, parent, false);

        /// <summary>
        /// Destroyed at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj))
                Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsAlive(obj))
                Engine.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components attached to GameObjects are collected, so
        /// FindObjectsOfType&lt;GameObject&gt;() or a ScriptableObject type gives an empty array
        /// here, unlike Unity, which returns those loaded objects as well.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var result = new List<T>();
            foreach (var gameObject in Engine.AllGameObjects())
            {
                if (!includeInactive && !gameObject.activeInHierarchy)
                    continue;
                foreach (var component in gameObject.components)
                {
                    if (component is T found && IsAlive(component))
                    {
                        if (!includeInactive && component is Behaviour behaviour && !behaviour.enabled)
                            continue;
                        result.Add(found);
                    }
                }
            }
            return result.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfValue = true;
        private Transform transformComponent;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            Engine.Register(this);
            var transformType = componentTypes.FirstOrDefault(x => typeof(Transform).IsAssignableFrom(x)) ?? typeof(Transform);
            AttachTransform((Transform)Activator.CreateInstance(transformType));
            foreach (var type in componentTypes.Where(x => !typeof(Transform).IsAssignableFrom(x)))
                AddComponent(type);
        }

        /// <summary>
        /// Creates the object without running any engine message, for the copying of a tree.
        /// </summary>
        internal GameObject(string name, Transform transformCopy, bool active)
        {
            this.name = name;
            activeSelfValue = active;
            Engine.Register(this);
            AttachTransform(transformCopy);
        }

        private void AttachTransform(Transform transform)
        {
            transform.gameObjectInternal = this;
            transformComponent = transform;
            components.Add(transform);
        }

        public GameObject gameObject => this;
        public Transform transform => transformComponent;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !isDestroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            var wasActive = activeInHierarchy;
            activeSelfValue = value;
            var isActive = activeInHierarchy;
            if (wasActive == isActive)
                return;
            if (isActive)
                Engine.ActivateTree(this);
            else
                Engine.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// DisallowMultipleComponent is never checked, so a second copy of such a component is
        /// added here, unlike Unity, which refuses it and returns null.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (required != null && GetComponent(required) == null && !required.IsAbstract)
                        AddComponent(required);
                }
            }

            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObjectInternal = this;
            FieldSerializer.FillNullFields(component);
            components.Add(component);
            Engine.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(x => IsAlive(x) && type.IsInstanceOfType(x));

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
                return;
            result.AddRange(gameObject.components.Where(IsAlive).OfType<T>());
            foreach (var child in gameObject.transform.children.ToList())
                Collect(child.gameObject, includeInactive, result);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectInternal;

        public GameObject gameObject => gameObjectInternal;
        public Transform transform => gameObjectInternal.transform;
        public string tag => gameObjectInternal.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>
        /// Every parent is searched whether its GameObject is active or not, unlike Unity, whose
        /// GetComponentInParent skips inactive GameObjects unless includeInactive is set.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var current = transform; current != null; current = current.parent)
            {
                var found = current.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool enabledValue = true;
        internal bool isAwoken;
        internal bool isStarted;
        internal bool isEnableCalled;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                Engine.OnEnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            FieldSerializer.FillNullFields(instance);
            Engine.Invoke(instance, "Awake");
            Engine.Invoke(instance, "OnEnable");
            return instance;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal bool finished;
        internal int lastAdvanceFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }
}

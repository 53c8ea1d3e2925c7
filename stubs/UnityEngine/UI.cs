// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, CanvasGroup, Canvas), TextMesh Pro's text and
// the immediate-mode GUI, written from the game's calls. Nothing is drawn; the host delivers clicks.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Listeners added at run time, and persistent calls (a target object and a method name) that are
    /// serialized with the event, as a scene joins a button to a method.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        internal void AddPersistentCall(Object target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        public void Invoke()
        {
            foreach (var call in persistentCalls)
            {
                if (call.target)
                    call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null)?.Invoke(call.target, null);
            }
            foreach (var listener in listeners.ToArray())
                listener();
        }

        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public string methodName;
        }
    }
}

namespace UnityEditor.Events
{
    /// <summary>
    /// What the editor does when a scene joins an event to a public method of an object.
    /// </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            if (!(call.Target is UnityEngine.Object target))
                throw new ArgumentException("A persistent listener needs a method of an engine object.");
            unityEvent.AddPersistentCall(target, call.Method.Name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color colorValue = Color.white;

        public virtual Color color
        {
            get => colorValue;
            set => colorValue = value;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite spriteValue;
        [SerializeField] private float fillAmountValue = 1f;

        public Sprite sprite
        {
            get => spriteValue;
            set => spriteValue = value;
        }

        public float fillAmount
        {
            get => fillAmountValue;
            set => fillAmountValue = Mathf.Clamp01(value);
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool interactableValue = true;

        public bool interactable
        {
            get => interactableValue;
            set => interactableValue = value;
        }
    }

    public class Button : Selectable
    {
        [SerializeField] private ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => onClickValue;
            set => onClickValue = value;
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float alphaValue = 1f;
        [SerializeField] private bool blocksRaycastsValue = true;
        [SerializeField] private bool interactableValue = true;

        public float alpha
        {
            get => alphaValue;
            set => alphaValue = Mathf.Clamp01(value);
        }

        public bool blocksRaycasts
        {
            get => blocksRaycastsValue;
            set => blocksRaycastsValue = value;
        }

        public bool interactable
        {
            get => interactableValue;
            set => interactableValue = value;
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private Camera worldCameraValue;

        public Camera worldCamera
        {
            get => worldCameraValue;
            set => worldCameraValue = value;
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
    }

    /// <summary>
    /// Immediate-mode GUI. GUI.Button is true when the host's click (in GUI coordinates, y from the top)
    /// falls in its rect during the OnGUI pass of that frame; the buttons drawn in the last pass are kept.
    /// </summary>
    public static class GUI
    {
        private static Vector2? pendingClick;
        private static Vector2? click;
        private static List<(Rect rect, string text)> drawing = new List<(Rect, string)>();

        public static GUISkin skin { get; private set; } = new GUISkin();

        public static IReadOnlyList<(Rect rect, string text)> LastDrawnButtons { get; private set; } = new List<(Rect, string)>();

        /// <summary>
        /// Host: a click at this point during the next OnGUI pass.
        /// </summary>
        public static void Click(Vector2 guiPosition) => pendingClick = guiPosition;

        public static bool Button(Rect position, string text)
        {
            drawing.Add((position, text));
            if (click.HasValue && position.Contains(click.Value))
            {
                click = null;
                return true;
            }
            return false;
        }

        internal static void BeginPass()
        {
            click = pendingClick;
            pendingClick = null;
            drawing = new List<(Rect, string)>();
        }

        internal static void EndPass()
        {
            if (drawing.Count > 0)
                LastDrawnButtons = drawing;
            click = null;
        }

        internal static void Reset()
        {
            pendingClick = click = null;
            skin = new GUISkin();
            LastDrawnButtons = new List<(Rect, string)>();
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] private string textValue = string.Empty;

        public string text
        {
            get => textValue;
            set => textValue = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

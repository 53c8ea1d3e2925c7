// Stand-in for the Unity engine's Transform and RectTransform: the object tree with local and world
// position, rotation and scale. Written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentInternal;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException ("Transform child out of bounds").
        /// </summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only direct children are matched by exact name here, unlike Unity's Find, which also
        /// accepts a path such as "Panel/Button" to search deeper levels.
        /// </summary>
        public Transform Find(string childName) => children.Find(x => x.name == childName);

        public bool IsChildOf(Transform ancestor)
        {
            for (var current = this; current != null; current = current.parentInternal)
            {
                if (ReferenceEquals(current, ancestor))
                    return true;
            }
            return false;
        }

        public Vector3 position
        {
            get => parentInternal == null ? localPosition : parentInternal.TransformPoint(localPosition);
            set => localPosition = parentInternal == null ? value : parentInternal.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentInternal == null ? localRotation : parentInternal.rotation * localRotation;
            set => localRotation = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parentInternal == null ? localScale : Vector3.Scale(parentInternal.lossyScale, localScale);

        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentInternal == null ? inParent : parentInternal.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = parentInternal == null ? point : parentInternal.InverseTransformPoint(point);
            var unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Divide(unrotated.x, localScale.x), Divide(unrotated.y, localScale.y), Divide(unrotated.z, localScale.z));
        }

        private static float Divide(float value, float scale) => Math.Abs(scale) < 1e-9f ? 0f : value / scale;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(newParent, parentInternal))
                return;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            var wasActive = gameObject.activeInHierarchy;

            Attach(newParent);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            var isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive)
                Engine.DeactivateTree(gameObject);
            else if (!wasActive && isActive)
                Engine.ActivateTree(gameObject);
        }

        /// <summary>
        /// Moves this transform under newParent without any engine message.
        /// </summary>
        internal void Attach(Transform newParent)
        {
            parentInternal?.children.Remove(this);
            parentInternal = newParent;
            newParent?.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentInternal == null)
                return;
            var siblings = parentInternal.children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }
    }

    /// <summary>
    /// In this stand-in a GUI object's position is in screen pixels (a screen-space canvas).
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}

// Part of the engine stand-in written for this project: the 2D colliders (circle, box, polygon, edge).
// Every shape is set in its transform's local space and turned into a world-space Shape when tested.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool isTriggerValue;

        public bool isTrigger
        {
            get => isTriggerValue;
            set => isTriggerValue = value;
        }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public bool OverlapPoint(Vector2 point) => WorldShape().Contains(point);

        /// <summary>
        /// The collider in world space, as it is now.
        /// </summary>
        internal abstract Shape WorldShape();

        /// <summary>
        /// Local points map through the transform alone: colliders in this stub have no offset,
        /// unlike Unity's, whose shapes are shifted by an offset property; the circle's centre is
        /// likewise the bare transform position.
        /// </summary>
        internal Vector2 ToWorld(Vector2 local) => transform.TransformPoint(local);
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float radiusValue = 0.5f;

        public float radius
        {
            get => radiusValue;
            set => radiusValue = value;
        }

        internal float WorldRadius
        {
            get
            {
                var scale = transform.lossyScale;
                return radiusValue * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }

        internal override Shape WorldShape() => new Shape(this, (Vector2)transform.position, WorldRadius);
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 sizeValue = new Vector2(1, 1);

        public Vector2 size
        {
            get => sizeValue;
            set => sizeValue = value;
        }

        internal override Shape WorldShape()
        {
            var half = sizeValue / 2f;
            var corners = new[]
            {
                ToWorld(new Vector2(-half.x, -half.y)), ToWorld(new Vector2(half.x, -half.y)),
                ToWorld(new Vector2(half.x, half.y)), ToWorld(new Vector2(-half.x, half.y))
            };
            return new Shape(this, new List<Vector2[]> { corners }, true);
        }
    }

    /// <summary>
    /// The union of closed paths.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        [Serializable]
        private class Path
        {
            public Vector2[] points = new Vector2[0];
        }

        [SerializeField] private List<Path> paths = new List<Path>();

        /// <summary>
        /// Setting it truncates the paths or adds empty ones.
        /// </summary>
        public int pathCount
        {
            get => paths.Count;
            set
            {
                var count = Math.Max(0, value);
                if (paths.Count > count)
                    paths.RemoveRange(count, paths.Count - count);
                while (paths.Count < count)
                    paths.Add(new Path());
            }
        }

        public Vector2[] GetPath(int index) => (Vector2[])paths[index].points.Clone();

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0 || index >= paths.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            paths[index].points = (Vector2[])(points ?? new Vector2[0]).Clone();
        }

        internal override Shape WorldShape()
        {
            var world = new List<Vector2[]>(paths.Count);
            foreach (var path in paths)
                world.Add(Array.ConvertAll(path.points, ToWorld));
            return new Shape(this, world, true);
        }
    }

    /// <summary>
    /// An open polyline.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] pointsValue = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        public Vector2[] points
        {
            get => (Vector2[])pointsValue.Clone();
            set => pointsValue = (Vector2[])(value ?? new Vector2[0]).Clone();
        }

        internal override Shape WorldShape() =>
            new Shape(this, new List<Vector2[]> { Array.ConvertAll(pointsValue, ToWorld) }, false);
    }
}

// Part of the engine stand-in written for this project: the 2D physics step (movement, bounces of dynamic
// circles off solid outlines, trigger messages) run by Engine each fixed step, and Physics2D.Raycast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// -1 takes in every layer, Ignore Raycast included, unlike Unity, where this constant is
        /// -5 and leaves that layer out of default raycasts.
        /// </summary>
        public const int DefaultRaycastLayers = -1;

        /// <summary>
        /// The nearest collider on the layers of layerMask along the ray, triggers included; a zero direction
        /// gives the first collider containing the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            var pointTest = direction.sqrMagnitude < 1e-12f;
            direction = direction.normalized;
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                var shape = collider.WorldShape();
                if (pointTest)
                {
                    if (shape.Contains(origin))
                        return new RaycastHit2D { collider = collider, point = origin, distance = 0 };
                    continue;
                }
                if (shape.Raycast(origin, direction, out var distance, out var normal) && distance <= maxDistance && distance < best.distance)
                    best = new RaycastHit2D { collider = collider, point = origin + direction * distance, normal = normal, distance = distance };
            }
            if (best.collider == null)
                best.distance = 0;
            return best;
        }
    }

    public static partial class Engine
    {
        static partial void StepPhysics() => PhysicsWorld.Step(Time.fixedDeltaTime);

        static partial void ResetPhysics() => PhysicsWorld.Reset();
    }

    internal static class PhysicsWorld
    {
        private const int MaxSubSteps = 200;
        private const int MaxContactPasses = 4;

        private static List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();
        private static HashSet<(int, int)> touchingKeys = new HashSet<(int, int)>();

        internal static void Reset()
        {
            touching = new List<(Collider2D, Collider2D)>();
            touchingKeys = new HashSet<(int, int)>();
        }

        internal static void Step(float deltaTime)
        {
            var colliders = Object.FindObjectsOfType<Collider2D>();
            var bodies = colliders.ToDictionary(x => x, x => x.attachedRigidbody);
            // Circles are left out of the solids, so circle never collides with circle, and only
            // circle colliders of dynamic bodies get pushed out of contact; in Unity every
            // non-trigger shape collides with every other.
            var solids = colliders.Where(x => !x.isTrigger && !(x is CircleCollider2D)).Select(x => x.WorldShape()).ToList();

            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                var circles = body.isKinematic ? new List<CircleCollider2D>() : colliders.OfType<CircleCollider2D>()
                    .Where(x => !x.isTrigger && ReferenceEquals(bodies[x], body)).ToList();
                // Other bodies' solid shapes act as fixed obstacles: a contact moves only this
                // body, unlike Unity, which pushes two dynamic bodies apart.
                var obstacles = solids.Where(x => !ReferenceEquals(bodies[x.Collider], body)).ToList();
                Move(body, circles, obstacles, deltaTime);
                if (body.angularVelocity != 0)
                    body.transform.rotation = Quaternion.Euler(0, 0, body.angularVelocity * deltaTime) * body.transform.rotation;
            }

            UpdateTriggers(colliders, bodies);
        }

        /// <summary>
        /// Moves in sub-steps of at most half the smallest radius, so a circle cannot pass through a segment,
        /// pushing each circle out of the segments it overlaps and reflecting the velocity about the normal.
        /// </summary>
        private static void Move(Rigidbody2D body, List<CircleCollider2D> circles, List<Shape> obstacles, float deltaTime)
        {
            var displacement = body.velocity * deltaTime;
            if (circles.Count == 0 || obstacles.Count == 0 || displacement.sqrMagnitude == 0)
            {
                body.position += displacement;
                return;
            }
            var start = body.position;
            var offsets = circles.Select(x => (Vector2)x.transform.position - start).ToList();
            var radii = circles.Select(x => x.WorldRadius).ToList();
            var minRadius = Math.Max(radii.Min(), 1e-3f);
            var steps = Mathf.Clamp((int)Math.Ceiling(displacement.magnitude / (minRadius * 0.5f)), 1, MaxSubSteps);
            var position = start;
            var velocity = body.velocity;
            for (var step = 0; step < steps; step++)
            {
                position += velocity * (deltaTime / steps);
                for (var pass = 0; pass < MaxContactPasses; pass++)
                {
                    if (!DeepestContact(position, offsets, radii, obstacles, velocity, out var normal, out var depth))
                        break;
                    position += normal * (depth + 1e-4f);
                    // Reflecting keeps the full speed, a perfect bounce; in Unity a collider
                    // without a physics material has zero bounciness, so the velocity into the
                    // surface is cancelled instead.
                    if (Vector2.Dot(velocity, normal) < 0)
                        velocity = Vector2.Reflect(velocity, normal);
                }
            }
            body.position = position;
            body.velocity = velocity;
        }

        private static bool DeepestContact(Vector2 position, List<Vector2> offsets, List<float> radii, List<Shape> obstacles,
            Vector2 velocity, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0;
            for (var i = 0; i < offsets.Count; i++)
            {
                var center = position + offsets[i];
                foreach (var obstacle in obstacles)
                {
                    foreach (var segment in obstacle.Segments)
                    {
                        var away = center - segment.Closest(center);
                        var distance = away.magnitude;
                        if (distance >= radii[i] || radii[i] - distance <= depth)
                            continue;
                        depth = radii[i] - distance;
                        // A centre on the segment itself is pushed back against its motion.
                        normal = distance > 1e-6f ? away / distance : -velocity.normalized;
                    }
                }
            }
            return depth > 0;
        }

        /// <summary>
        /// Pairs of a dynamic body's collider and a collider of another body (or none), one of them a trigger.
        /// </summary>
        private static void UpdateTriggers(Collider2D[] colliders, Dictionary<Collider2D, Rigidbody2D> bodies)
        {
            var shapes = colliders.ToDictionary(x => x, x => x.WorldShape());
            var current = new List<(Collider2D, Collider2D)>();
            var currentKeys = new HashSet<(int, int)>();
            foreach (var first in colliders)
            {
                var body = bodies[first];
                if (body == null || body.isKinematic)
                    continue;
                foreach (var second in colliders)
                {
                    if (ReferenceEquals(bodies[second], body) || !(first.isTrigger || second.isTrigger))
                        continue;
                    var key = Key(first, second);
                    if (currentKeys.Contains(key) || !shapes[first].Overlaps(shapes[second]))
                        continue;
                    currentKeys.Add(key);
                    current.Add((first, second));
                }
            }

            // Only enter and exit messages are sent; Unity also sends OnTriggerStay2D every step
            // to pairs that stay overlapping.
            var previous = touching;
            var previousKeys = touchingKeys;
            touching = current;
            touchingKeys = currentKeys;
            foreach (var (a, b) in previous.Where(x => !currentKeys.Contains(Key(x.Item1, x.Item2))))
            {
                Notify(a, b, "OnTriggerExit2D");
                Notify(b, a, "OnTriggerExit2D");
            }
            foreach (var (a, b) in current.Where(x => !previousKeys.Contains(Key(x.Item1, x.Item2))))
            {
                Notify(a, b, "OnTriggerEnter2D");
                Notify(b, a, "OnTriggerEnter2D");
            }
        }

        private static (int, int) Key(Collider2D a, Collider2D b)
        {
            var idA = a.GetInstanceID();
            var idB = b.GetInstanceID();
            return idA < idB ? (idA, idB) : (idB, idA);
        }

        /// <summary>
        /// Sends the message to the collider's object and to its body's object, if alive and active.
        /// </summary>
        private static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (!Object.IsAlive(self) || !self.gameObject.activeInHierarchy)
                return;
            Engine.SendMessage(self.gameObject, message, other);
            var body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, self.gameObject))
                Engine.SendMessage(body.gameObject, message, other);
        }
    }
}

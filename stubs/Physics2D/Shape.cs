// Part of the engine stand-in written for this project: world-space geometry of a 2D collider (a circle,
// or outlines made of segments) with the point, overlap and ray tests the physics and queries use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal readonly record struct Segment(Vector2 A, Vector2 B)
    {
        public Vector2 Closest(Vector2 point)
        {
            var edge = B - A;
            var lengthSq = edge.sqrMagnitude;
            if (lengthSq < 1e-12f)
                return A;
            return A + edge * Mathf.Clamp01(Vector2.Dot(point - A, edge) / lengthSq);
        }

        public bool Crosses(Segment other)
        {
            var d1 = Cross(other.B - other.A, A - other.A);
            var d2 = Cross(other.B - other.A, B - other.A);
            var d3 = Cross(B - A, other.A - A);
            var d4 = Cross(B - A, other.B - A);
            return d1 * d2 <= 0 && d3 * d4 <= 0 && !(d1 == 0 && d2 == 0);
        }

        /// <summary>
        /// Distance along the ray (direction of unit length) to this segment, or -1 if it misses.
        /// </summary>
        public float Ray(Vector2 origin, Vector2 direction)
        {
            var edge = B - A;
            var denominator = Cross(direction, edge);
            if (Math.Abs(denominator) < 1e-9f)
                return -1;
            var t = Cross(A - origin, edge) / denominator;
            var s = Cross(A - origin, direction) / denominator;
            return t >= 0 && s >= -1e-6f && s <= 1 + 1e-6f ? t : -1;
        }

        public static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
    }

    internal sealed class Shape
    {
        private const float LineTolerance = 1e-4f;

        public readonly Collider2D Collider;
        public readonly bool IsCircle;
        public readonly Vector2 Center;
        public readonly float Radius;
        /// <summary>
        /// Closed outlines (polygon paths, box) have an inside; an edge's open polyline has none.
        /// </summary>
        public readonly bool Closed;
        public readonly List<Vector2[]> Paths;
        public readonly List<Segment> Segments = new List<Segment>();

        public Shape(Collider2D collider, Vector2 center, float radius)
        {
            Collider = collider;
            IsCircle = true;
            Center = center;
            Radius = radius;
            Paths = new List<Vector2[]>();
        }

        public Shape(Collider2D collider, List<Vector2[]> paths, bool closed)
        {
            Collider = collider;
            Paths = paths;
            Closed = closed;
            foreach (var path in paths)
            {
                var count = closed && path.Length > 2 ? path.Length : path.Length - 1;
                for (var i = 0; i < count; i++)
                    Segments.Add(new Segment(path[i], path[(i + 1) % path.Length]));
            }
        }

        public bool Contains(Vector2 point)
        {
            if (IsCircle)
                return (point - Center).sqrMagnitude <= Radius * Radius;
            if (!Closed)
                return DistanceSq(point) <= LineTolerance * LineTolerance;
            foreach (var path in Paths)
            {
                if (path.Length > 2 && InsidePath(path, point))
                    return true;
            }
            return DistanceSq(point) <= LineTolerance * LineTolerance;
        }

        /// <summary>
        /// The squared distance from the point to the nearest segment.
        /// </summary>
        public float DistanceSq(Vector2 point)
        {
            var best = float.PositiveInfinity;
            foreach (var segment in Segments)
                best = Math.Min(best, (point - segment.Closest(point)).sqrMagnitude);
            return best;
        }

        public bool Overlaps(Shape other)
        {
            if (IsCircle && other.IsCircle)
                return (Center - other.Center).magnitude < Radius + other.Radius;
            if (other.IsCircle)
                return other.Overlaps(this);
            if (IsCircle)
                return other.Contains(Center) || other.DistanceSq(Center) < Radius * Radius;
            return Segments.Any(x => other.Segments.Any(x.Crosses)) ||
                   Paths.Any(x => x.Length > 0 && other.Contains(x[0])) || other.Paths.Any(x => x.Length > 0 && Contains(x[0]));
        }

        /// <summary>
        /// The nearest hit along a ray (direction of unit length); a ray starting inside hits at distance 0.
        /// </summary>
        public bool Raycast(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector2.zero;
            if ((IsCircle || Closed) && Contains(origin))
            {
                distance = 0;
                normal = -direction;
                return true;
            }
            if (IsCircle)
            {
                var offset = origin - Center;
                var b = Vector2.Dot(offset, direction);
                var discriminant = b * b - (offset.sqrMagnitude - Radius * Radius);
                distance = discriminant < 0 ? -1 : -b - (float)Math.Sqrt(discriminant);
                if (distance < 0)
                    return false;
                normal = (origin + direction * distance - Center).normalized;
                return true;
            }
            foreach (var segment in Segments)
            {
                var t = segment.Ray(origin, direction);
                if (t < 0 || t >= distance)
                    continue;
                distance = t;
                var edge = segment.B - segment.A;
                normal = new Vector2(-edge.y, edge.x).normalized;
                if (Vector2.Dot(normal, direction) > 0)
                    normal = -normal;
            }
            return !float.IsPositiveInfinity(distance);
        }

        private static bool InsidePath(Vector2[] path, Vector2 point)
        {
            var inside = false;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
            {
                var a = path[i];
                var b = path[j];
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
    }
}

using System;
using System.Collections.Generic;
using EarClipperLib;
using UnityEngine;

/// <summary>
/// Ear clipping for a simple polygon in either winding, using only x and y. Collinear and repeated
/// points and zero-width parts (such as the seam of the border band) are allowed: vertices that add
/// no area are dropped, so no degenerate triangles are emitted.
/// </summary>
public static class TriangulateHelper
{
    public static List<Triangle> TriangulateConcavePolygon(List<Vector3> points)
    {
        var triangles = new List<Triangle>();
        if (points == null || points.Count < 3)
        {
            return triangles;
        }

        var outline = new Outline(points);
        var vertices = new Vertex[points.Count];
        for (var i = 0; i < points.Count; i++)
        {
            vertices[i] = new Vertex(i);
        }

        var remaining = points.Count;
        var node = 0;
        var misses = 0;
        while (remaining >= 3)
        {
            var previous = outline.Previous[node];
            var next = outline.Next[node];
            // Positive when the corner turns the same way as the whole polygon, zero when it is
            // collinear with its neighbours or repeats one of them.
            var turn = outline.Side(next, previous, node);
            // After a full lap without an ear the input is not simple; clipping anyway keeps the
            // loop finite, and after a second lap any corner is dropped.
            var clip = turn > 0 && (misses >= remaining || outline.IsEar(previous, node, next));
            if (turn == 0 || clip || misses >= 2 * remaining)
            {
                if (turn > 0)
                {
                    triangles.Add(new Triangle(vertices[previous], vertices[node], vertices[next]));
                }

                outline.Remove(node);
                remaining--;
                misses = 0;
            }
            else
            {
                misses++;
            }

            node = next;
        }

        return triangles;
    }

    /// <summary>
    /// The remaining polygon as a ring of indices, with orientation tests that are normalised to
    /// the polygon's winding and treat points within a small distance of a line as on it.
    /// </summary>
    private class Outline
    {
        public readonly int[] Previous;
        public readonly int[] Next;

        private readonly double[] x;
        private readonly double[] y;
        private readonly double tolerance;
        private readonly int winding;

        public Outline(List<Vector3> points)
        {
            var count = points.Count;
            Previous = new int[count];
            Next = new int[count];
            x = new double[count];
            y = new double[count];
            double scale = 0;
            for (var i = 0; i < count; i++)
            {
                Previous[i] = (i + count - 1) % count;
                Next[i] = (i + 1) % count;
                x[i] = points[i].x;
                y[i] = points[i].y;
                scale = Math.Max(scale, Math.Max(Math.Abs(x[i]), Math.Abs(y[i])));
            }

            double area = 0;
            for (var i = 0; i < count; i++)
            {
                area += x[i] * y[Next[i]] - x[Next[i]] * y[i];
            }

            winding = area < 0 ? -1 : 1;
            // About one float rounding step of the coordinates, far below any grid step.
            tolerance = scale * 1e-7;
        }

        public void Remove(int node)
        {
            Next[Previous[node]] = Next[node];
            Previous[Next[node]] = Previous[node];
        }

        /// <summary>
        /// 1 if r lies left of the directed line p to q (for a counter-clockwise polygon), -1 if
        /// right, 0 if within tolerance of the line or if p and q coincide.
        /// </summary>
        public int Side(int p, int q, int r)
        {
            var dx = x[q] - x[p];
            var dy = y[q] - y[p];
            var cross = dx * (y[r] - y[p]) - dy * (x[r] - x[p]);
            if (Math.Abs(cross) <= tolerance * Math.Sqrt(dx * dx + dy * dy))
            {
                return 0;
            }

            return Math.Sign(cross) * winding;
        }

        /// <summary>
        /// The convex corner b can be clipped if no other edge reaches into the open triangle abc.
        /// Edges that only touch its border, such as seams and repeated points, do not block it.
        /// </summary>
        public bool IsEar(int a, int b, int c)
        {
            for (var p = c; p != a; p = Next[p])
            {
                if (EntersTriangle(a, b, c, p, Next[p]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Separating-axis test of the segment pq against the open triangle abc: they are apart
        /// when a triangle edge or the segment's own line has them on opposite (or touching) sides.
        /// </summary>
        private bool EntersTriangle(int a, int b, int c, int p, int q)
        {
            if (Side(a, b, p) <= 0 && Side(a, b, q) <= 0
                || Side(b, c, p) <= 0 && Side(b, c, q) <= 0
                || Side(c, a, p) <= 0 && Side(c, a, q) <= 0)
            {
                return false;
            }

            // A zero-length edge is a point, and it is already inside all three edges.
            if (x[p] == x[q] && y[p] == y[q])
            {
                return true;
            }

            var sa = Side(p, q, a);
            var sb = Side(p, q, b);
            var sc = Side(p, q, c);
            return !(sa >= 0 && sb >= 0 && sc >= 0 || sa <= 0 && sb <= 0 && sc <= 0);
        }
    }
}

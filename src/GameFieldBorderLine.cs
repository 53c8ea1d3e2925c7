/*
 * Draws the field's border as a band of width LineWidth that follows the ring of axis-aligned
 * FieldPoints, by overriding the geometry of a sprite. Constructor supplies the Settings; Init
 * subscribes to the controller's position changes and stores the field and a vertical offset. On
 * each change, the ring is offset into two parallel outlines half a width to each side. The
 * outlines are joined into one concave polygon and triangulated with the ear-clipping helper. The
 * result is then mapped into sprite pixel space and passed to the sprite.
 */
using DG.Tweening;
using EarClipperLib;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class GameFieldBorderLine : MonoBehaviour
{
    /// <summary>
    /// Inspector values for the band; LineWidth is its full width, and half of it lies on each side
    /// of the ring.
    /// </summary>
    [Serializable]
    public class Settings
    {
        [SerializeField]
        private Color lineColor;
        public Color LineColor => lineColor;
        [SerializeField]
        private float lineWidth;
        public float LineWidth => lineWidth;
    }


    [SerializeField]
    private SpriteRenderer spriteRenderer;

    private Settings settings;
    private Vector2[] vertices;
    private ushort[] triangles;
    /// <summary>
    /// Subtracted from each vertex's y before the mapping to sprite space.
    /// </summary>
    private float deltaYposition;
    private GameField gameField;


    public void Constructor(Settings settings)
    {
        this.settings = settings;
    }


    public void Init(FieldPointsController fieldPointsController, GameField gameField, float deltaYposition)
    {
        fieldPointsController.OnPointPositionChanged += FieldPointsController_OnPointPositionChanged;
        this.gameField = gameField;
        this.deltaYposition = deltaYposition;
    }


    private void FieldPointsController_OnPointPositionChanged(List<FieldPoint> points)
    {
        var borderPositionsForBound = CreateBorderPolygon(points);
        var trianglesList = TriangulateHelper.TriangulateConcavePolygon(borderPositionsForBound);

        // Three ushort indexes per triangle, taken from the index each vertex carries from the
        // triangulation.
        triangles = new ushort[trianglesList.Count * 3];
        var i = 0;
        foreach (var triangle in trianglesList)
        {
            triangles[i] = (ushort)triangle.v1.index;
            triangles[i + 1] = (ushort)triangle.v2.index;
            triangles[i + 2] = (ushort)triangle.v3.index;
            i += 3;
        }
        // Shifts by half the field size, applying deltaYposition to y, scales by PPU and adds 100.
        // Example: with size 10 by 20, PPU 100 and deltaYposition 0, the point (-5,-10) maps to
        // (100,100).
        vertices = borderPositionsForBound.Select(x => new Vector2((x.x + gameField.GameFieldMeasures.Size.x / 2) * gameField.PPU + 100, 
            (x.y - deltaYposition + gameField.GameFieldMeasures.Size.y / 2) * gameField.PPU + 100)).ToArray();

        spriteRenderer.sprite.OverrideGeometry(vertices, triangles);
    }


    /// <summary>
    /// Walks the ring, and at each corner where the edge direction changes it emits two points
    /// mirrored through the corner, one on each side of the line. Points where the direction does
    /// not change add nothing. The outline is built in this order: first side, seam points, second
    /// side reversed, then the seam again; the whole list is then reversed.
    /// </summary>
    private List<Vector3> CreateBorderPolygon(List<FieldPoint> points)
    {
        var firstPoints = new List<Vector3>();
        var secondPoints = new List<Vector3>();
        var resultPoints = new List<Vector3>();
        var firstPointStart = Vector3.zero;
        var firstPointEnd = Vector3.zero;
        // Uses the direction of the closing edge, from last to first, so the corner at point 0 is
        // judged against it.
        var lastDirection = GetDirection(points.Last().Transform.position, points.First().Transform.position);

        for (var i = 0; i < points.Count; i++)
        {
            var nextIndex = i + 1;
            if (i == points.Count - 1)
                nextIndex = 0;

            var nextDirection = GetDirection(points[i].Transform.position, points[nextIndex].Transform.position);

            if (lastDirection != nextDirection)
            {
                bool isInvert;
                BulletDirection firstDirection;
                BulletDirection secondDirection;
                // Sorts the pair so that firstDirection is the horizontal edge and secondDirection
                // the vertical one; isInvert records whether they were swapped.
                if (lastDirection == BulletDirection.Left || lastDirection == BulletDirection.Right)
                {
                    isInvert = false;
                    firstDirection = lastDirection;
                    secondDirection = nextDirection;
                }
                else
                {
                    isInvert = true;
                    firstDirection = nextDirection;
                    secondDirection = lastDirection;
                }
                // The turn's sense flips isInvert on clockwise turns, which picks the side each
                // shift points to.
                isInvert = IsCounterClockWise(lastDirection, nextDirection) ? isInvert : !isInvert;
                float firstShift, secondShift;
                if (isInvert)
                {
                    firstShift = firstDirection == BulletDirection.Left ? -settings.LineWidth / 2f : settings.LineWidth / 2f;
                    secondShift = secondDirection == BulletDirection.Up ? -settings.LineWidth / 2f : settings.LineWidth / 2f;
                }
                else
                {
                    // firstShift moves x and secondShift moves y. Example: with LineWidth 2, a
                    // Right-then-Up corner at (10,0) gives -1 and +1, so firstPoint is (9,1) and
                    // secondPoint is (11,-1).
                    firstShift = firstDirection == BulletDirection.Right ? -settings.LineWidth / 2f : settings.LineWidth / 2f;
                    secondShift = secondDirection == BulletDirection.Down ? -settings.LineWidth / 2f : settings.LineWidth / 2f;
                }

                var firstPoint = new Vector3(points[i].Transform.position.x + firstShift, points[i].Transform.position.y + secondShift, points[i].Transform.position.z);
                var secondPoint = new Vector3(points[i].Transform.position.x - firstShift, points[i].Transform.position.y - secondShift, points[i].Transform.position.z);

                // Seam points for corner 0: firstPointEnd keeps firstPoint's y and gets a new x
                // when the closing edge is vertical, and otherwise keeps its x and gets a new y.
                // If point 0 is not a corner, both seam points stay at Vector3.zero.
                if (i == 0)
                {
                    firstPointStart = firstPoint;
                    if (lastDirection == BulletDirection.Up || lastDirection == BulletDirection.Down)
                    {
                        var firstShiftForPoint = nextDirection == BulletDirection.Left ? settings.LineWidth / 2f : -settings.LineWidth / 2f;
                        firstPointEnd = new Vector3(points[i].Transform.position.x + firstShiftForPoint, firstPoint.y, firstPoint.z);
                    }
                    else
                    {
                        var secondShiftForPoint = nextDirection == BulletDirection.Down ? settings.LineWidth / 2f : -settings.LineWidth / 2f;
                        firstPointEnd = new Vector3(firstPoint.x, points[i].Transform.position.y + secondShiftForPoint, firstPoint.z);
                    }
                }

                // Updated only at corners; points in between share the same direction anyway.
                lastDirection = nextDirection;

                firstPoints.Add(firstPoint);
                secondPoints.Add(secondPoint);
            }
        }

        resultPoints.AddRange(firstPoints);
        resultPoints.Add(firstPointStart);
        resultPoints.Add(firstPointEnd);

        secondPoints.Reverse();
        resultPoints.AddRange(secondPoints);
        resultPoints.Add(firstPointEnd);

        // Reversing the whole list flips the polygon's vertex order before triangulation.
        resultPoints.Reverse();

        return resultPoints;
    }


    /// <summary>
    /// The four clockwise turns return false.
    /// </summary>
    private bool IsCounterClockWise(BulletDirection directionFirst, BulletDirection directionSecond)
    {
        if (
            (directionFirst == BulletDirection.Up && directionSecond == BulletDirection.Right) ||
            (directionFirst == BulletDirection.Right && directionSecond == BulletDirection.Down) ||
            (directionFirst == BulletDirection.Down && directionSecond == BulletDirection.Left) ||
            (directionFirst == BulletDirection.Left && directionSecond == BulletDirection.Up))
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// The larger axis difference decides the direction, and y grows upward. Ties, including
    /// identical points, fall to the vertical branch, and identical points read as Down.
    /// </summary>
    private BulletDirection GetDirection(Vector3 firstPoint, Vector3 secondPoint)
    {
        if (Mathf.Abs(firstPoint.x - secondPoint.x) > Mathf.Abs(firstPoint.y - secondPoint.y))
        {
            return firstPoint.x > secondPoint.x ? BulletDirection.Left : BulletDirection.Right;
        }
        else
        {
            return firstPoint.y < secondPoint.y ? BulletDirection.Up : BulletDirection.Down;
        }
    }
}

/*
 * Static geometry helpers for the ring of FieldPoints that outlines the playing field. Some work
 * on the points' integer X and Y: removing duplicates, testing the border and choosing insert
 * indexes. Others work on transform positions in world space: fitting a bounding box, testing
 * whether a point is inside, and measuring area. After the list changes, UpdateIndexes writes each
 * point's list position into its Index, which GetInsertIndex reads. The direction helpers map a
 * BulletDirection to an axis or a unit vector.
 */
using System.Collections.Generic;
using UnityEngine;


public static class FieldPointsHelper
{
    /// <summary>
    /// A point is kept only if no point that fails Equals with it shares its X and Y. With
    /// distinct, non-equal points at (0,0), (2,0), (2,0), only (0,0) remains, so every copy of a
    /// repeated cell is dropped. The survivors are then reindexed.
    /// </summary>
    public static List<FieldPoint> RemoveUnusedPoints(List<FieldPoint> fieldPoints)
    {
        var remainingPoints = new List<FieldPoint>();
        for (int i = 0; i < fieldPoints.Count; i++)
        {
            var currentPoint = fieldPoints[i];
            var removeCurrent = true;
            for (int j = 0; j < fieldPoints.Count; j++)
            {
                var checkPoint = fieldPoints[j];
                if (!currentPoint.Equals(checkPoint))
                {
                    if (currentPoint.X == checkPoint.X && currentPoint.Y == checkPoint.Y)
                    {
                        removeCurrent = false;
                        continue;
                    }
                }
                else
                {
                    continue;
                }
            }
            if (removeCurrent)
            {
                remainingPoints.Add(currentPoint);
            }
        }
        UpdateIndexes(remainingPoints);
        return remainingPoints;
    }


    /// <summary>
    /// Finds the world bounding box of the point positions. Example: positions spanning x 0..4 and
    /// y 0..2 with fieldPosition (0,0) give a center of (2,1), a deltaShift of (-2,-1) and a
    /// centerShift of (2,1).
    /// </summary>
    public static void ScaleFieldToNewLevel(Vector3 fieldPosition, List<FieldPoint> fieldPoints, Vector2 gameFieldSize,
        out Vector2 deltaShift, out float scaleFactor, out Vector2 centerShift)
    {
        // The bounds start at the extremes so the first point sets all four of them; an empty list
        // leaves them at the extremes and the results are not finite.
        var gameFieldLeftDownX = float.MaxValue;
        var gameFieldRightUpX = float.MinValue;
        var gameFieldLeftDownY = float.MaxValue;
        var gameFieldRightUpY = float.MinValue;

        foreach (var fieldPoint in fieldPoints)
        {
            var pos = (Vector2)fieldPoint.Transform.position;
            if (pos.x < gameFieldLeftDownX) gameFieldLeftDownX = pos.x;
            if (pos.x > gameFieldRightUpX) gameFieldRightUpX = pos.x;
            if (pos.y < gameFieldLeftDownY) gameFieldLeftDownY = pos.y;
            if (pos.y > gameFieldRightUpY) gameFieldRightUpY = pos.y;
        }

        var currentWorldFieldSizeX = Mathf.Abs(gameFieldRightUpX - gameFieldLeftDownX);
        var currentWorldFieldSizeY = Mathf.Abs(gameFieldRightUpY - gameFieldLeftDownY);
        var fieldCenterX = gameFieldLeftDownX + currentWorldFieldSizeX / 2;
        var fieldCenterY = gameFieldLeftDownY + currentWorldFieldSizeY / 2;
        deltaShift = (Vector2)fieldPosition - new Vector2(fieldCenterX, fieldCenterY);
        // Scales by the side longer against gameFieldSize, so the whole box fits. Example: a box of
        // 4 by 2 with gameFieldSize of 8 by 2 gives 1. A zero-size box divides by zero.
        scaleFactor = currentWorldFieldSizeX / gameFieldSize.x > currentWorldFieldSizeY / gameFieldSize.y
            ? gameFieldSize.x / currentWorldFieldSizeX
            : gameFieldSize.y / currentWorldFieldSizeY;
        // Always the negation of deltaShift in x and y.
        centerShift = new Vector2(fieldCenterX, fieldCenterY) - new Vector2(fieldPosition.x, fieldPosition.y);
    }


    /// <summary>
    /// Clamps each axis on its own into the rectangle from LeftDown to RightUp, so a point outside
    /// a corner lands on that corner.
    /// </summary>
    public static Vector2 ClampPositionInBounds(Vector2 rawPosition, GameFieldMeasures gameFieldMeasures)
    {
        return new Vector2(
            Mathf.Clamp(rawPosition.x, gameFieldMeasures.LeftDown.x, gameFieldMeasures.RightUp.x),
            Mathf.Clamp(rawPosition.y, gameFieldMeasures.LeftDown.y, gameFieldMeasures.RightUp.y));
    }


    /// <summary>
    /// Returns false when (x, y) lies on any axis-aligned edge of the ring, and true when it lies
    /// on none.
    /// </summary>
    public static bool IsOffBorder(List<FieldPoint> fieldPoints, int x, int y)
    {
        for (int i = 0; i < fieldPoints.Count; i++)
        {
            var point = fieldPoints[i];
            var nextPoint = i == fieldPoints.Count - 1 ? fieldPoints[0] : fieldPoints[i + 1];
            // Only axis-aligned edges count, and both ends are included. Example: for the edge
            // (0,0)-(0,5), the point (0,3) matches here and the method returns false.
            if (point.X == nextPoint.X && point.X == x && CheckIsInVerticalLine(point.Y, nextPoint.Y, y))
            {
                return false;
            }
            else if (point.Y == nextPoint.Y && point.Y == y && CheckIsInHorizontalLine(point.X, nextPoint.X, x))
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Uses even-odd ray casting on transform positions: each edge that straddles point.y and
    /// crosses it to the right flips isInside. Example: for the square (0,0),(4,0),(4,4),(0,4) and
    /// the point (1,2), only the crossing at x 4 lies to the right, so the result is true.
    /// </summary>
    public static bool IsPointInPolygon(List<FieldPoint> polygon, Vector2 point)
    {
        bool isInside = false;

        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            // The straddle test runs first, so the division only happens when the two y values
            // differ and its divisor is never zero.
            if (polygon[i].Transform.position.y > point.y != polygon[j].Transform.position.y > point.y
                && point.x < (polygon[j].Transform.position.x - polygon[i].Transform.position.x)
                * (point.y - polygon[i].Transform.position.y)
                / (polygon[j].Transform.position.y - polygon[i].Transform.position.y)
                + polygon[i].Transform.position.x)
            {
                isInside = !isInside;
            }
        }
        return isInside;
    }


    /// <summary>
    /// Applies the shoelace formula in the form sum of x_j times (y_next minus y_prev), halved and
    /// made positive, so winding does not matter. For the unit square (0,0),(1,0),(1,1),(0,1) the
    /// terms are 1, 1, 0 and 0, which gives an area of 1. The list needs at least two points.
    /// </summary>
    public static float GetSquareAreaOfPolygon(List<FieldPoint> list)
    {
        int countOfVertex = list.Count;
        float result = 0;
        // i, j and k are the previous, current and next vertex; the loop covers j from 1 to the
        // last vertex.
        int j = 1, k = 2, i = 0;
        while (j < countOfVertex)
        {
            // Only the last vertex wraps its next neighbour to index 0.
            if (k > countOfVertex - 1) k = 0;
            result += (list[j].Transform.position.x * (list[k].Transform.position.y - list[i].Transform.position.y));
            j += 1;
            k += 1;
            i += 1;
        }
        // Adds the term for vertex 0, whose previous neighbour is the last vertex.
        result += (list[0].Transform.position.x * (list[1].Transform.position.y - list[countOfVertex - 1].Transform.position.y));
        return Mathf.Abs(result / 2);
    }




    public static void UpdateIndexes(List<FieldPoint> points)
    {
        for (var i = 0; i < points.Count; i++)
        {
            points[i].SetIndex(i);
        }
    }


    /// <summary>
    /// Returns the index just after the earlier of two ring neighbours. Index 0 paired with the
    /// last index means the closing edge, so the result is Count. Example: with 5 points, indexes 0
    /// and 4 give 5, and indexes 2 and 3 give 3. Index must be current, as UpdateIndexes sets it.
    /// </summary>
    public static int GetInsertIndex(List<FieldPoint> fieldPoints, FieldPoint first, FieldPoint second)
    {
        int insertIndex;
        if (first.Index == 0 && second.Index == fieldPoints.Count - 1)
        {
            insertIndex = second.Index;
        }
        else if (second.Index == 0 && first.Index == fieldPoints.Count - 1)
        {
            insertIndex = first.Index;
        }
        else
        {
            insertIndex = first.Index < second.Index
                ? first.Index
                : second.Index;
        }
        insertIndex++;
        return insertIndex;
    }


    public static Axis GetAxis(BulletDirection bulletDirection)
    {
        switch (bulletDirection)
        {
            case BulletDirection.Up:
            case BulletDirection.Down:
                return Axis.Vertical;
            case BulletDirection.Left:
            case BulletDirection.Right:
                return Axis.Horizontal;
            // Any other value falls back to Vertical.
            default:
                return Axis.Vertical;
        }
    }


    public static Vector2 GetDirection(BulletDirection bulletDirection)
    {
        switch (bulletDirection)
        {
            case BulletDirection.Up:
                return Vector2.up;
            case BulletDirection.Down:
                return Vector2.down;
            case BulletDirection.Left:
                return Vector2.left;
            case BulletDirection.Right:
                return Vector2.right;
            // Any other value gives the zero vector.
            default:
                return Vector2.zero;
        }
    }


    /// <summary>
    /// An inclusive range test that works whichever end is larger; CheckIsInVerticalLine does the
    /// same for y.
    /// </summary>
    private static bool CheckIsInHorizontalLine(int x1, int x2, int targetX)
    {
        var maxValue = x1 > x2 ? x1 : x2;
        var minValue = x1 < x2 ? x1 : x2;
        return targetX >= minValue && targetX <= maxValue;
    }


    private static bool CheckIsInVerticalLine(int y1, int y2, int targetY)
    {
        var maxValue = y1 > y2 ? y1 : y2;
        var minValue = y1 < y2 ? y1 : y2;
        return targetY >= minValue && targetY <= maxValue;
    }
}

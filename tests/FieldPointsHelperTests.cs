/*
 * Checks FieldPointsHelper on one concave L-shaped outline of six FieldPoints, built afresh for
 * each use so that no test sees another's changes. The tests cover area, edge detection,
 * point-in-polygon, the zoom scale and where a new point is inserted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FieldPointsHelperTests : EngineFixture
    {
        /// <summary>
        /// An L-shaped outline on a grid of step 1 from (0,0): (0,0) (4,0) (4,2) (2,2) (2,4) (0,4).
        /// </summary>
        private static List<FieldPoint> LShape()
        {
            var measures = new GameFieldMeasures(new Vector2(10, 10), new Vector2(5, 5));
            var corners = new[] { (0, 0), (4, 0), (4, 2), (2, 2), (2, 4), (0, 4) };
            var points = corners.Select(corner =>
            {
                var point = new GameObject("FieldPoint").AddComponent<FieldPoint>();
                point.Init(measures, 1f);
                point.MoveToPosition(corner.Item1, corner.Item2);
                return point;
            }).ToList();
            FieldPointsHelper.UpdateIndexes(points);
            return points;
        }

        [Fact]
        public void AreaOfAnOutlineIsTheSameInEitherWinding()
        {
            var points = LShape();

            // The outline is the 4 by 4 square less the 2 by 2 notch over (2..4, 2..4), so 16 - 4
            // = 12. Reversing the list flips the winding, and the same 12 is still expected, so
            // the result does not carry the winding's sign.
            Assert.Equal(12f, FieldPointsHelper.GetSquareAreaOfPolygon(points), 3);
            points.Reverse();
            Assert.Equal(12f, FieldPointsHelper.GetSquareAreaOfPolygon(points), 3);
        }

        /// <summary>
        /// True means the point lies on no edge, whether inside the outline or not. False for (2,3)
        /// because the edge from (2,2) to (2,4) passes through it.
        /// </summary>
        [Theory]
        [InlineData(1, 1, true)]   // inside
        [InlineData(3, 3, true)]   // in the notch, outside the outline
        [InlineData(3, 0, false)]  // on the bottom edge
        [InlineData(0, 2, false)]  // on the closing edge from the last point to the first
        [InlineData(2, 3, false)]  // on an inner edge
        public void IsOffBorderIsFalseOnlyOnAnEdge(int x, int y, bool expected)
        {
            Assert.Equal(expected, FieldPointsHelper.IsOffBorder(LShape(), x, y));
        }

        /// <summary>
        /// (3,1) lies in the lower arm of the L. (3,3) is inside the outline's bounding box but in
        /// the notch, so a box test alone would get it wrong.
        /// </summary>
        [Theory]
        [InlineData(1f, 1f, true)]
        [InlineData(3f, 1f, true)]
        [InlineData(3f, 3f, false)]
        [InlineData(-1f, 1f, false)]
        public void PointInPolygonFollowsTheConcaveOutline(float x, float y, bool expected)
        {
            Assert.Equal(expected, FieldPointsHelper.IsPointInPolygon(LShape(), new Vector2(x, y)));
        }

        [Fact]
        public void TheZoomFitsTheOutlineBoxInsideTheFieldOnBothSides()
        {
            // The box of (0,0) (4,0) (4,2) is 4 by 2; a field of 12 by 3 takes it 1.5 times, as 3 times would be 6 high.
            FieldPointsHelper.ScaleFieldToNewLevel(Vector3.zero, LShape().Take(3).ToList(), new Vector2(12, 3), out _, out var scaleFactor, out _);

            Assert.Equal(1.5f, scaleFactor, 3);
        }

        [Fact]
        public void InsertIndexGoesBetweenNeighboursAndAfterTheLastOnTheWrap()
        {
            var points = LShape();

            // A pair of neighbours gives the index of the later one, in either order, so the new
            // point goes between them. The last and the first, which close the outline, give 6,
            // the list's count, so the point is added at the end.
            Assert.Equal(2, FieldPointsHelper.GetInsertIndex(points, points[1], points[2]));
            Assert.Equal(2, FieldPointsHelper.GetInsertIndex(points, points[2], points[1]));
            Assert.Equal(6, FieldPointsHelper.GetInsertIndex(points, points[0], points[5]));
            Assert.Equal(6, FieldPointsHelper.GetInsertIndex(points, points[5], points[0]));
        }
    }
}

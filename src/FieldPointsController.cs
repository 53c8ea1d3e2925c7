/*
 * Owns the ordered outline of FieldPoints that bounds the play area, and cuts it in response to
 * action-handler events. A start event snaps the touch to the grid and may create a handler point.
 * Each bullet hit raycasts to the outline and registers the point there, reusing an existing
 * vertex or inserting a new one. The end event splits the outline at the registered points, keeps
 * one half and destroys points only the dropped half used. Every outline change is published
 * through OnPointPositionChanged. Constructor, Init and CreateField must run in that order, since
 * the grid step and progress checking depend on earlier state.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class FieldPointsController : MonoBehaviour
{
    [Serializable]
    public class LevelParameters
    {
        public List<StartFigurePoint> StartFigureInPercents => startFigureInPercents;
        /// <summary>
        /// Stored as a whole percent from 0 to 100 and exposed as a fraction, so 75 becomes 0.75.
        /// </summary>
        public float PercentsToComplete => percentsToComplete / 100f;
        
        /// <summary>
        /// Four default entries whose components are 0 or 1, that is, fractions of the field that
        /// CreateField multiplies by the resolution.
        /// </summary>
        [SerializeField] 
        private List<StartFigurePoint> startFigureInPercents = 
            new List<StartFigurePoint>()
            {
                new StartFigurePoint(0, 1),
                new StartFigurePoint(0, 0),
                new StartFigurePoint(1, 0),
                new StartFigurePoint(1, 1)
            };
        [SerializeField, Range(0, 100)] 
        private int percentsToComplete;
    }
    
    [Serializable]
    public class Settings
    {
        /// <summary>
        /// The number of grid steps across the field height; InitializeGrid divides the height by
        /// it.
        /// </summary>
        public int GameFieldResolution => gameFieldResolution;
        
        [SerializeField] 
        private int gameFieldResolution = 100;
    }

    
    [SerializeField] 
    private FieldPoint fieldPointPrefab;
    [SerializeField] 
    private LayerMask edgeLayerMask;
    
    /// <summary>
    /// Ordered outline vertices, where neighbors in the list form polygon edges and each point's
    /// Index equals its slot.
    /// </summary>
    private List<FieldPoint> fieldPoints = new List<FieldPoint>();
    /// <summary>
    /// Outline points where bullets met the edge during the current cut; cleared when the cut ends.
    /// </summary>
    private List<FieldPoint> actionPoints = new List<FieldPoint>();
    /// <summary>
    /// Halves built by DividePolygon, reused between cuts and cleared at the end of each one.
    /// </summary>
    private List<FieldPoint> firstPolygon = new List<FieldPoint>();
    private List<FieldPoint> secondPolygon = new List<FieldPoint>();

    private GameField gameField;
    private EnemiesController enemiesController;
    /// <summary>
    /// The grid point where the current cut began; it is created only when the start lies off the
    /// outline.
    /// </summary>
    private FieldPoint actionHandlerPoint;
    private ProgressChecker progressChecker;
    private float gridStep;
    
    private Settings settings;
    private LevelParameters levelParameters;
    /// <summary>
    /// Set while the scale tweens run; the first tween to complete clears it and ends UpdateField's
    /// loop.
    /// </summary>
    private bool isScaling;

    public event Action<List<FieldPoint>> OnPointPositionChanged;

    public List<FieldPoint> FieldPoints => fieldPoints;

    private void OnEnable()
    {
        ActionHandlersController.OnActionHandlerStartWork += ActionHandlersController_OnActionHandlerStartWork;
        ActionHandlersController.OnBulletHitEdge += ActionHandlersController_OnBulletHitEdge;
        ActionHandlersController.OnActionHandlerEndWork += ActionHandlersController_OnActionHandlerEndWork;
    }

    private void OnDisable()
    {
        ActionHandlersController.OnActionHandlerStartWork -= ActionHandlersController_OnActionHandlerStartWork;
        ActionHandlersController.OnBulletHitEdge -= ActionHandlersController_OnBulletHitEdge;
        ActionHandlersController.OnActionHandlerEndWork -= ActionHandlersController_OnActionHandlerEndWork;
    }
    
    public void Constructor(Settings settings)
    {
        this.settings = settings;
    }

    public void Init(GameField gameField, EnemiesController enemiesController)
    {
        this.gameField = gameField;
        this.enemiesController = enemiesController;

        InitializeGrid();
    }
    
    public void CreateField(LevelParameters levelParameters)
    {
        this.levelParameters = levelParameters;
        
        // Each fraction is scaled by the resolution and rounded, so 1 × 100 gives node 100, the
        // far edge.
        foreach (StartFigurePoint startFigurePoint in levelParameters.StartFigureInPercents)
        {
            CreatePoint()
                .AtPosition(Mathf.RoundToInt(startFigurePoint.X * settings.GameFieldResolution),
                    Mathf.RoundToInt(startFigurePoint.Y* settings.GameFieldResolution))
                .AddToListAtEnd();
        }
        
        progressChecker = new ProgressChecker(this, fieldPoints, levelParameters.PercentsToComplete); 
            
        // Publishes the starting outline so subscribers such as the triangulation can build the
        // first mesh.
        OnPointPositionChanged?.Invoke(fieldPoints);
    }

    public void ScaleLevel(float scaleTime, Ease scaleEase, Action callback)
    {
        // The helper returns a translation, a scale factor and a center offset that refit the
        // outline to the field size; points and enemies then get the same transform.
        FieldPointsHelper.ScaleFieldToNewLevel(transform.position, 
            fieldPoints, gameField.GameFieldMeasures.Size, out var deltaShift, out var scaleFactor, out var centerShift);

        MovePoints(deltaShift, scaleFactor, centerShift, scaleTime, scaleEase, callback);
        MoveEnemies(deltaShift, scaleFactor, centerShift, scaleTime, scaleEase);
    }

    private void MoveEnemies(Vector2 deltaShift, float scaleFactor, Vector2 centerShift, float scaleTime, Ease scaleEase)
    {
        foreach (EnemyBall enemy in enemiesController.Enemies)
        {
            // An enemy moves by its offset from this controller's position plus centerShift, times
            // (scaleFactor - 1), then by deltaShift. For example, an offset of (2, 0) with factor
            // 1.5 moves it 1 unit in x before the shift.
            var enemyScalePositionDistance = (new Vector2(enemy.transform.position.x, enemy.transform.position.y) -
                centerShift - new Vector2(transform.position.x, transform.position.y)) * (scaleFactor - 1);
            enemyScalePositionDistance += deltaShift;

            var position =
                FieldPointsHelper.ClampPositionInBounds(
                    enemy.transform.position + new Vector3(enemyScalePositionDistance.x,enemyScalePositionDistance.y), gameField.GameFieldMeasures);
            // Enemies tween to a position that is clamped but not snapped to the grid.
            enemy.transform.DOMove(position, scaleTime).SetEase(scaleEase);
        }
    }
    private void MovePoints(Vector3 deltaShift, float scaleFactor, Vector2 centerShift, float scaleTime, Ease scaleEase, Action callback)
    {
        foreach (FieldPoint fieldPoint in fieldPoints)
        {
            // Point shifts are counted in whole grid steps so points stay on nodes. The
            // translation and the scale offset are each rounded separately and then summed.
            var xShift = fieldPoint.GetShiftPositions(deltaShift).x;
            var yShift = fieldPoint.GetShiftPositions(deltaShift).y;
            var pointScalePositionDistance = (new Vector2(fieldPoint.Transform.position.x, fieldPoint.Transform.position.y) -
                                               centerShift - new Vector2(transform.position.x, transform.position.y)) * (scaleFactor - 1);
            xShift += fieldPoint.GetShiftPositions(pointScalePositionDistance).x;
            yShift += fieldPoint.GetShiftPositions(pointScalePositionDistance).y;

            // GetPositionByIndex clamps to the field, and GetGridPosition then snaps again and
            // rewrites X and Y before the tween starts.
            var position = fieldPoint.GetPositionByIndex(fieldPoint.X + xShift, fieldPoint.Y + yShift);
            position = fieldPoint.GetGridPosition(position);

            // Every tween's completion clears isScaling, so UpdateField stops once the first tween
            // finishes.
            fieldPoint.Transform.DOMove(position, scaleTime).SetEase(scaleEase)
                .onComplete = () =>
                {
                    isScaling = false;
                };
        }

        // Set before the coroutine starts, so its first loop check passes.
        isScaling = true;
        StartCoroutine(UpdateField(callback));
    }

    private IEnumerator UpdateField(Action callback)
    {
        // Yields one frame per pass, then republishes the moving points so the mesh follows the
        // tweens.
        while (isScaling)
        {
            yield return null;
            OnPointPositionChanged?.Invoke(fieldPoints);
        }
        
        // The progress checker is rebuilt from the rescaled outline before the caller's callback
        // runs and the final publish happens.
        progressChecker = new ProgressChecker(this, fieldPoints, levelParameters.PercentsToComplete);
        callback?.Invoke();
        OnPointPositionChanged?.Invoke(fieldPoints);
    }

    private void InitializeGrid()
    {
        // The step comes from the field height alone and is used on both axes; a height of 10 with
        // resolution 100 gives 0.1.
        gridStep = (gameField.GameFieldMeasures.RightUp.y - gameField.GameFieldMeasures.RightDown.y) / settings.GameFieldResolution;
    }

    private FieldPointsBuilder CreatePoint() 
    {
        // Every new point is parented under this controller and gets the measures and step before
        // any positioning call.
        var point = Instantiate(fieldPointPrefab, transform);
        point.Init(gameField.GameFieldMeasures, gridStep);
        
        return new FieldPointsBuilder(fieldPoints, point);
    }

    /// <summary>
    /// Rounds to the nearest node, as FieldPoint.GetGridPosition does.
    /// </summary>
    private Vector2Int CalculateNearestPoint(Vector2 position)
    {
        // Unlike GetGridPosition, this does not clamp and changes no point's stored coordinates.
        var indexX = Mathf.RoundToInt((position.x - gameField.GameFieldMeasures.LeftDown.x) / gridStep);
        var indexY = Mathf.RoundToInt((position.y - gameField.GameFieldMeasures.LeftDown.y) / gridStep);

        return new Vector2Int(indexX, indexY);
    }

    private FieldPoint FindPointOnBorderAndRegister(BulletDirection bulletDirection)
    {
        // Casts a ray of unlimited length from the handler point along the bullet direction,
        // against colliders in edgeLayerMask only.
        var raycast = Physics2D.Raycast(actionHandlerPoint.Transform.position, 
            FieldPointsHelper.GetDirection(bulletDirection), float.MaxValue, edgeLayerMask);
        // The axis of the outline edge that is hit, which lies across the bullet's own axis.
        var directionAxis = FieldPointsHelper.GetAxis(bulletDirection) == Axis.Horizontal ? Axis.Vertical : Axis.Horizontal;
        
        // handlerIndex is the handler's coordinate along the hit edge, and searchingIndex is the
        // rounded coordinate of the hit across it. When directionAxis is Horizontal, these are the
        // handler's X and the row of the hit.
        var handlerIndex = directionAxis == Axis.Horizontal ? actionHandlerPoint.X : actionHandlerPoint.Y;
        var searchingIndex = directionAxis == Axis.Horizontal ? Mathf.RoundToInt((raycast.point.y - gameField.GameFieldMeasures.LeftDown.y) / gridStep) :
            Mathf.RoundToInt((raycast.point.x - gameField.GameFieldMeasures.LeftDown.x) / gridStep);

        // Keeps the vertices on the edge's line: the same row for a horizontal edge, the same
        // column for a vertical one.
        var pointsWithSearchingIndex = fieldPoints.FindAll(x => directionAxis == Axis.Horizontal ? x.Y == searchingIndex : x.X == searchingIndex);

        // If a vertex already sits where the ray met the edge, that vertex is registered instead
        // of adding a duplicate.
        if (pointsWithSearchingIndex.Exists(x => directionAxis == Axis.Horizontal ? x.X == handlerIndex : x.Y == handlerIndex))
        {
            var existedHandlerPoint = pointsWithSearchingIndex.Find(x =>
                directionAxis == Axis.Horizontal ? x.X == handlerIndex : x.Y == handlerIndex);
            actionPoints.Add(existedHandlerPoint);
            
            return existedHandlerPoint;
        }
        
        // Otherwise the nearest vertices on each side along that line bracket the hit. First
        // throws InvalidOperationException if either side has none.
        var nearestGreaterPoint = pointsWithSearchingIndex.Where(x => 
                directionAxis == Axis.Horizontal ? x.X > handlerIndex : x.Y > handlerIndex)
            .OrderBy(x => Mathf.Abs(directionAxis == Axis.Horizontal ? x.X - handlerIndex: x.Y - handlerIndex)).First();
        var nearestLessPoint = pointsWithSearchingIndex.Where(x => 
                directionAxis == Axis.Horizontal ? x.X < handlerIndex : x.Y < handlerIndex)
            .OrderBy(x => Mathf.Abs(directionAxis == Axis.Horizontal ? x.X - handlerIndex: x.Y - handlerIndex)).First();
        // The helper picks the outline slot for the new vertex from its two neighbors.
        var insertIndex = FieldPointsHelper.GetInsertIndex(fieldPoints, nearestGreaterPoint, nearestLessPoint);

        // The new vertex places handlerIndex on the edge's axis and searchingIndex across it.
        var newPlacedPoint = CreatePoint()
            .AtPosition(directionAxis == Axis.Horizontal ? handlerIndex : searchingIndex, 
                directionAxis == Axis.Horizontal ? searchingIndex : handlerIndex)
            .AddToListWithIndex(insertIndex)
            .FieldPoint;
        actionPoints.Add(newPlacedPoint);

        return newPlacedPoint;
    }

    private void DividePolygon()
    {
        // Walks the outline once. While isFirstPolygon is false, points go to firstPolygon; at
        // each action point the flag flips. Example: outline A, B, C, D with action points B and D
        // gives first = A, B, handler, D and second = B, C, D, handler.
        var isFirstPolygon = false;
        
        foreach (FieldPoint point in fieldPoints)
        {
            if (isFirstPolygon == false)
            {
                firstPolygon.Add(point);
            }
            else
            {
                secondPolygon.Add(point);
            }
            
            if (actionPoints.Contains(point))
            {
                // At each action point, the half being left and the half being entered each get
                // either that point or actionHandlerPoint, so both halves share the cut's ends and
                // the handler corner.
                firstPolygon.Add(isFirstPolygon ? point : actionHandlerPoint);
                secondPolygon.Add(!isFirstPolygon ? point : actionHandlerPoint);

                isFirstPolygon = !isFirstPolygon;
            }
        }
    }

    private void RemoveSmallestOrLessEnemiesPolygonAndUpdatePoints()
    {
        var firstPolygonArea = FieldPointsHelper.GetSquareAreaOfPolygon(firstPolygon);
        var secondPolygonArea = FieldPointsHelper.GetSquareAreaOfPolygon(secondPolygon);

        // On equal areas, firstPolygon counts as smallest and secondPolygon as greater, so the two
        // never name the same list.
        var smallestPolygon = firstPolygonArea <= secondPolygonArea ? firstPolygon : secondPolygon;
        var greaterPolygon = firstPolygonArea > secondPolygonArea ? firstPolygon : secondPolygon;

        var countEnemiesInSmallestPolygon = GetCountEnemiesInPolygon(smallestPolygon);

        // The area choice is swapped when the smaller half holds more than half the enemies. With
        // 5 enemies and 3 in the smaller half, 5 - 3 = 2 < 3, so the half with more enemies is
        // kept.
        if (enemiesController.Enemies.Count - countEnemiesInSmallestPolygon < countEnemiesInSmallestPolygon)
        {
            Swap(ref smallestPolygon, ref greaterPolygon);
        }
        
        // The kept half becomes the outline and is renumbered by the helper.
        fieldPoints.Clear();
        fieldPoints.AddRange(greaterPolygon);
        FieldPointsHelper.UpdateIndexes(fieldPoints);
        
        // Points shared by both halves, such as the cut's ends and the handler point, survive;
        // only points exclusive to the dropped half are destroyed.
        foreach (FieldPoint point in smallestPolygon)
        {
            if (greaterPolygon.Contains(point) == false)
            {
                Destroy(point.gameObject);
            }
        }
        
        OnPointPositionChanged?.Invoke(fieldPoints);
    }

    private void Swap(ref List<FieldPoint> first, ref List<FieldPoint> second)
    {
        var temp = first;
        first = second;
        second = temp;
    }
    
    private int GetCountEnemiesInPolygon(List<FieldPoint> polygon)
    {
        int count = 0;
        foreach (EnemyBall enemyBall in enemiesController.Enemies)
        {
            if (FieldPointsHelper.IsPointInPolygon(polygon, enemyBall.transform.position))
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Snaps the start position to the grid and only creates a handler point when it lies off the
    /// outline; the callback gets Vector2.zero otherwise.
    /// </summary>
    private void ActionHandlersController_OnActionHandlerStartWork(Vector2 position, Action<bool, Vector2>  callback)
    {
        var nearestPoint = CalculateNearestPoint(position);
        var isOffBorder = FieldPointsHelper.IsOffBorder(fieldPoints, nearestPoint.x, nearestPoint.y);

        if (isOffBorder)
        {
            // The handler point is positioned but not added to fieldPoints; it joins the outline
            // only through DividePolygon.
            actionHandlerPoint = CreatePoint()
                .AtPosition(nearestPoint.x, nearestPoint.y)
                .FieldPoint;
        }
        
        callback?.Invoke(isOffBorder,isOffBorder ? (Vector2)actionHandlerPoint.Transform.position: Vector2.zero);
    }
    
    private void ActionHandlersController_OnBulletHitEdge(BulletDirection bulletDirection, Action<Vector2> appliedPositionCallback)
    {
        var foundPoint = FindPointOnBorderAndRegister(bulletDirection);
        // The caller gets the world position of the registered outline point, whether it existed
        // before or was just inserted.
        appliedPositionCallback?.Invoke(foundPoint.Transform.position);
    }

    private void ActionHandlersController_OnActionHandlerEndWork()
    {
        // Halves must be built before one is chosen. The working lists are cleared afterwards so
        // the next cut starts empty.
        DividePolygon();
        RemoveSmallestOrLessEnemiesPolygonAndUpdatePoints();
        
        firstPolygon.Clear();
        secondPolygon.Clear();
        actionPoints.Clear();
        actionHandlerPoint = null;
    }
}

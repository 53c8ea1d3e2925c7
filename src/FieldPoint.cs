/*
 * Represents one grid-snapped vertex of the field outline. It converts between integer grid
 * coordinates and world positions using the field's lower-left corner and a step shared by both
 * axes, and clamps results to the field bounds. Its transform's sibling order follows its list
 * index. Init must run before any position method, because the measures and step are unset until
 * then.
 */
using System;
using UnityEngine;

public class FieldPoint: MonoBehaviour
{
    public int Index => index;
    public int X => x;
    public int Y => y;
    
    public Transform Transform
    {
        get
        {
            if (curTransform == null)
            {
                curTransform = GetComponent<Transform>();
            }

            return curTransform;
        }
    }

    private int index;
    private Transform curTransform;
    private float gridStep;
    private int x;
    private int y;
    private GameFieldMeasures gameFieldMeasures;
    
    public void Init(GameFieldMeasures gameFieldMeasures, float gridStep)
    {
        this.gameFieldMeasures = gameFieldMeasures;
        this.gridStep = gridStep;
    }
    
    public void SetIndex(int index)
    {
        this.index = index;
        // Sibling order under the parent follows the point's index in the outline list.
        Transform.SetSiblingIndex(index);
    }
    
    public void MoveToPosition(int x, int y)
    {
        // The transform gets the clamped position, but the unclamped x and y are stored, so X and
        // Y can name a node outside the field.
        Transform.position = GetPositionByIndex(x, y);
        this.x = x;
        this.y = y;
    }
    
    public Vector2 GetPositionByIndex(int x, int y)
    {
        return FieldPointsHelper.ClampPositionInBounds(gameFieldMeasures.LeftDown + 
                                                       new Vector2(x * gridStep, y * gridStep), gameFieldMeasures);
    }
    
    public void UpdateGridPosition()
    {
        Transform.position = FieldPointsHelper.ClampPositionInBounds(GetGridPosition(Transform.position), gameFieldMeasures);
    }
    
    /// <summary>
    /// Overwrites x and y as a side effect. Example: LeftDown.x = -5, step 0.1 and position.x =
    /// -4.86 give x = RoundToInt(1.4) = 1.
    /// </summary>
    public Vector2 GetGridPosition(Vector2 position)
    {
        x = Mathf.RoundToInt((position.x - gameFieldMeasures.LeftDown.x) / gridStep);
        y = Mathf.RoundToInt((position.y - gameFieldMeasures.LeftDown.y) / gridStep);

        // The snapped position returned here is not clamped to the field.
        return gameFieldMeasures.LeftDown + new Vector2(x * gridStep, y * gridStep);
    }

    public Vector2 GetLocalGridPosition(Vector2 localPosition)
    {
        // Passes the local position straight to GetGridPosition, so it also overwrites x and y.
        return GetGridPosition(localPosition);
    }

    public Vector2Int GetShiftPositions(Vector2 shiftDistance)
    {
        // Converts a world distance into whole grid steps, rounding each axis on its own; a shift
        // of 0.26 with step 0.1 gives 3.
        return new Vector2Int(Mathf.RoundToInt(shiftDistance.x / gridStep), Mathf.RoundToInt(shiftDistance.y / gridStep));
    }

}

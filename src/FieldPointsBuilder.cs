using System.Collections.Generic;

/// <summary>
/// Fluent helper that places a new point and inserts it into the shared point list, keeping each
/// point's index equal to its list position.
/// </summary>
public class FieldPointsBuilder
{
    public FieldPoint FieldPoint => fieldPoint;

    private FieldPoint fieldPoint;
    private List<FieldPoint> debugPoints;
    
    public FieldPointsBuilder(List<FieldPoint> debugPoints, FieldPoint fieldPoint)
    {
        this.fieldPoint = fieldPoint;
        this.debugPoints = debugPoints;
    }

    public FieldPointsBuilder AtPosition(int x, int y)
    {
        fieldPoint.MoveToPosition(x, y);
        
        return this;
    }

    /// <summary>
    /// Inserting in the middle shifts later points, so every index from the insert position on is
    /// rewritten.
    /// </summary>
    public FieldPointsBuilder AddToListWithIndex(int index)
    {
        if (index == debugPoints.Count)
        {
            AddToListAtEnd();
            
            return this;
        }
        
        debugPoints.Insert(index, fieldPoint);

        for (var i = index; i < debugPoints.Count; i++)
        {
            debugPoints[i].SetIndex(i);
        }

        return this;
    }

    public FieldPointsBuilder AddToListAtEnd()
    {
        debugPoints.Add(fieldPoint);
        fieldPoint.SetIndex(debugPoints.Count - 1);

        return this;
    }
}

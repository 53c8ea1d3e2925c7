/*
 * Fluent helper that places one new FieldPoint on the grid and adds it to the shared outline list.
 * It keeps each point's stored index and sibling order equal to its list slot.
 */
using System.Collections.Generic;

public class FieldPointsBuilder
{
    public FieldPoint FieldPoint => fieldPoint;

    private FieldPoint fieldPoint;
    private List<FieldPoint> fieldPoints;
    
    public FieldPointsBuilder(List<FieldPoint> fieldPoints, FieldPoint fieldPoint)
    {
        this.fieldPoint = fieldPoint;
        this.fieldPoints = fieldPoints;
    }

    public FieldPointsBuilder AtPosition(int x, int y)
    {
        fieldPoint.MoveToPosition(x, y);
        
        return this;
    }

    public FieldPointsBuilder AddToListWithIndex(int index)
    {
        // Inserting at Count is the same as appending. List.Insert throws for an index above
        // Count.
        if (index == fieldPoints.Count)
        {
            AddToListAtEnd();
            
            return this;
        }
        
        fieldPoints.Insert(index, fieldPoint);

        // Every point from the insertion slot onward moved down by one, so those points are
        // renumbered.
        for (var i = index; i < fieldPoints.Count; i++)
        {
            fieldPoints[i].SetIndex(i);
        }

        return this;
    }

    public FieldPointsBuilder AddToListAtEnd()
    {
        fieldPoints.Add(fieldPoint);
        fieldPoint.SetIndex(fieldPoints.Count - 1);

        return this;
    }
}

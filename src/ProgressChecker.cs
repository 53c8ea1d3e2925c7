/*
 * Turns the shrinking of the field's area into progress. It records the starting area and sets the
 * target to that area times percentsToComplete. After each point change it reports how much of the
 * gap between start and target has been removed, clamped to 0..1. Reaching 1 raises OnComplete and
 * stops listening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ProgressChecker
{
    public static event Action<float> OnProgressUpdated = delegate { };
    public static event Action OnComplete = delegate { };

    private float startSquare;
    private float targetSquare;
    private FieldPointsController fieldPointsController;


    public ProgressChecker(FieldPointsController fieldPointsController, List<FieldPoint> fieldPoints, float percentsToComplete)
    {
        startSquare = FieldPointsHelper.GetSquareAreaOfPolygon(fieldPoints);
        targetSquare = startSquare * percentsToComplete;
        this.fieldPointsController = fieldPointsController;
        fieldPointsController.OnPointPositionChanged += Field_OnPointsUpdated;
    }


    private void Field_OnPointsUpdated(List<FieldPoint> fieldPoints)
    {
        var currentSquare = FieldPointsHelper.GetSquareAreaOfPolygon(fieldPoints);
        // Example: a start of 100 with percentsToComplete 0.3 gives a target of 30, so a current
        // area of 65 gives (100-65)/(100-30) = 0.5.
        var progress = (startSquare - currentSquare) / (startSquare - targetSquare);
        OnProgressUpdated(Mathf.Clamp01(progress));
        if (progress >= 1.0f)
        {
            OnComplete();
            // Unsubscribing here means each checker raises OnComplete only once.
            fieldPointsController.OnPointPositionChanged -= Field_OnPointsUpdated;
        }
    }
}

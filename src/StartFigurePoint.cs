/*
 * An immutable pair of coordinates, each shown as a 0..1 slider in the Inspector by Range; the
 * constructor stores values without clamping.
 */
using System;
using UnityEngine;


[Serializable]
public struct StartFigurePoint
{
    [SerializeField]
    [Range(0, 1)]
    private float x;

    [SerializeField]
    [Range(0, 1)]
    private float y;

    public float X => x;
    public float Y => y;

    public StartFigurePoint(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}

/*
 * A serializable Inspector entry that pairs a difficulty type with a level interval and a value,
 * both defaulting to 1.
 */
using System;
using UnityEngine;


[Serializable]
public class LevelIncreasingDifficultyInfo
{
    [SerializeField]
    private IncreasingDifficultyType increasingDifficultyType;

    [SerializeField]
    private int countLevelsToIncrease = 1;

    [SerializeField]
    private float value = 1;
}

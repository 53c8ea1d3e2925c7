public enum IncreasingDifficultyType
{
    EnemiesCount,
    EnemiesSpeed,
    PercentsToComplete
}

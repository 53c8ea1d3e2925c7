/*
 * A level asset, made from the Game/Level menu, that holds the per-level parameters of the field
 * points controller and the enemies controller, read-only at runtime.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Level", menuName = "Game/Level")]
public class Level : ScriptableObject
{
    [SerializeField]
    private FieldPointsController.LevelParameters fieldPointsControllerLevelParameters;
    public FieldPointsController.LevelParameters FieldPointsControllerLevelParameters => fieldPointsControllerLevelParameters;

    [SerializeField]
    private EnemiesController.LevelParameters enemiesControllerLevelParameters;
    public EnemiesController.LevelParameters EnemiesControllerLevelParameters => enemiesControllerLevelParameters;
}

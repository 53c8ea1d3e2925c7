/*
 * An asset that stores the two bullet directions for one kind of handler, plus a rotation flag.
 */
using UnityEngine;

/// <summary>
/// ActionHandler item storing information about bullets direction.
/// </summary>
[CreateAssetMenu(fileName = "ActionHandlerItem", menuName = "Game/ActionHandlerItem")]
public class ActionHandlerItem : ScriptableObject
{
    public BulletDirection FirstBulletDirection => firstBulletDirection;
    public BulletDirection SecondBulletDirection => secondBulletDirection;

    /// <summary>
    /// This is re-rolled on every read, so two reads can differ. It stays false until the tutorial
    /// is complete, and after that it is true about half the time.
    /// </summary>
    public bool IsRotationEnabled => StatisticsManager.IsTutorialComplete && Random.Range(0f, 1f) > 0.5f;

    [SerializeField] private BulletDirection firstBulletDirection;
    [SerializeField] private BulletDirection secondBulletDirection;

}

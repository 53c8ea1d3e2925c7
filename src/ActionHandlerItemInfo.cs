/// <summary>
/// Holds an item's two bullet directions and whether it may rotate. Rotate turns both directions
/// one step clockwise. TurnClockwise lowers the enum's integer value by one and wraps anything that
/// would go below 0 to Right. For example, value 2 becomes 1, and value 0 becomes Right.
/// </summary>
public class ActionHandlerItemInfo
{
    private BulletDirection firstBulletDirection;
    private BulletDirection secondBulletDirection;
    private bool isRotationEnabled;

    public BulletDirection FirstBulletDirection => firstBulletDirection;
    public BulletDirection SecondBulletDirection => secondBulletDirection;
    public bool IsRotationEnabled => isRotationEnabled;

    public ActionHandlerItemInfo(BulletDirection firstBulletDirection, BulletDirection secondBulletDirection,
        bool isRotationEnabled)
    {
        this.firstBulletDirection = firstBulletDirection;
        this.secondBulletDirection = secondBulletDirection;
        this.isRotationEnabled = isRotationEnabled;
    }

    public void Rotate()
    {
        firstBulletDirection = TurnClockwise(firstBulletDirection);
        secondBulletDirection = TurnClockwise(secondBulletDirection);
    }

    private BulletDirection TurnClockwise(BulletDirection bulletDirection)
    {
        BulletDirection turnedDirection;

        if ((int) bulletDirection - 1 >= 0)
            turnedDirection = (BulletDirection) ((int) bulletDirection - 1);
        else
            turnedDirection = BulletDirection.Right;

        return turnedDirection;
    }
}

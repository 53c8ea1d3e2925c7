/// <summary>
/// Listed anticlockwise from Up with Right last, so that ActionHandlerItemInfo.Rotate, stepping one value down,
/// turns a direction clockwise.
/// </summary>
public enum BulletDirection
{
    Up,
    Left,
    Down,
    Right
}

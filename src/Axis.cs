public enum Axis
{
    Horizontal,
    Vertical
}

/*
 * An axis-aligned rectangle given by center and size, with its four corners computed once in the
 * constructor and exposed read-only.
 */
using UnityEngine;

public class GameFieldMeasures
{
    public Vector2 Position => position;
    public Vector2 Size => size;
    public Vector2 LeftUp => leftUp;
    public Vector2 RightDown => rightDown;
    public Vector2 RightUp => rightUp;
    public Vector2 LeftDown => leftDown;
    
    private Vector2 position;
    private Vector2 size;
    private Vector2 leftUp;
    private Vector2 rightUp;
    private Vector2 leftDown;
    private Vector2 rightDown;
    
    public GameFieldMeasures(Vector2 bounds, Vector2 position)
    {
        size = bounds;
        this.position = position;
        // Each corner is the center plus or minus half the size; center (0, 0) and size (10, 6)
        // give LeftDown (-5, -3) and RightUp (5, 3).
        leftDown = new Vector2(position.x - bounds.x / 2, position.y - bounds.y / 2);
        leftUp = new Vector2(position.x - bounds.x / 2, position.y + bounds.y / 2);
        rightDown = new Vector2(position.x + bounds.x / 2, position.y - bounds.y / 2);
        rightUp = new Vector2(position.x + bounds.x / 2, position.y + bounds.y / 2);
    }
}

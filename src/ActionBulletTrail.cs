using UnityEngine;

/// <summary>
/// The trail from the handler to its bullet. Its trigger collider is 1 by 1 unit, so the scale sets its size;
/// an enemy that touches it ends the game (see EnemyBall).
/// </summary>
public class ActionBulletTrail : MonoBehaviour
{
    public void Stretch(Vector2 from, Vector2 to, float width)
    {
        var delta = to - from;
        var isHorizontal = Mathf.Abs(delta.x) > Mathf.Abs(delta.y);

        transform.position = (from + to) / 2f;
        transform.localScale = isHorizontal
            ? new Vector3(delta.magnitude, width, 1f)
            : new Vector3(width, delta.magnitude, 1f);
    }
}

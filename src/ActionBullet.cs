using System;
using UnityEngine;

/// <summary>
/// Flies from the handler in its direction with its trail behind it, and stops at the field outline.
/// </summary>
public class ActionBullet : MonoBehaviour
{
    [Serializable]
    public class Settings
    {
        public LayerMask EdgeLayerMask => edgeLayerMask;
        public float TrailWidth => trailWidth;

        [SerializeField] private LayerMask edgeLayerMask;
        [SerializeField] private float trailWidth = 0.1f;
    }

    /// <summary>
    /// Raised once, at the outline; the callback gets the outline point that the cut registered.
    /// </summary>
    public Action<ActionBullet, Vector2, Action<Vector2>> OnBulletHitEdge;

    [SerializeField] private Rigidbody2D bulletRigidbody;
    [SerializeField] private ActionBulletTrail trail;

    private Settings settings;
    private BulletDirection bulletDirection;
    private Vector2 startPosition;
    private bool isOnEdge;

    public BulletDirection BulletDirection => bulletDirection;

    public void Init(Settings settings)
    {
        this.settings = settings;
        startPosition = transform.position;
        trail.Stretch(startPosition, startPosition, settings.TrailWidth);
    }

    public void AddVelocity(BulletDirection bulletDirection, float velocity)
    {
        this.bulletDirection = bulletDirection;
        bulletRigidbody.velocity += FieldPointsHelper.GetDirection(bulletDirection) * velocity;
    }

    /// <summary>
    /// Looks along this step's flight for the outline; the velocity is zero while the game is paused.
    /// </summary>
    private void FixedUpdate()
    {
        var step = bulletRigidbody.velocity * Time.fixedDeltaTime;
        if (isOnEdge || step == Vector2.zero)
        {
            return;
        }

        var hit = Physics2D.Raycast(transform.position, step.normalized, step.magnitude, settings.EdgeLayerMask);
        if (hit.collider == null)
        {
            // The trail is the bullet's child and moves with it in this step, so it is laid one step back.
            trail.Stretch(startPosition - step, transform.position, settings.TrailWidth);
            return;
        }

        isOnEdge = true;
        bulletRigidbody.velocity = Vector2.zero;
        EndAt(hit.point);
        OnBulletHitEdge?.Invoke(this, hit.point, EndAt);
    }

    private void EndAt(Vector2 position)
    {
        transform.position = position;
        trail.Stretch(startPosition, position, settings.TrailWidth);
    }
}

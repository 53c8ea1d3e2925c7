/*
 * Fires a pair of bullets from a placed handler in the two directions held by its item info, and
 * reports when both have reached an edge. Init must run first, because it stores the settings and
 * item info that ShootBullets and DestroyHandler read. Each bullet is spawned as a child of the
 * handler and wired back to one shared edge-hit handler. That handler forwards every hit outward
 * and counts the bullets still in flight. When the count reaches zero it plays a sound, removes
 * the bullets and raises OnActionHandlerEnd. DestroyHandler removes any bullets left and then
 * destroys the handler at once or after a fade.
 */
using CoreModule.Audio;
using CoreModule.VibrationPlugin;
using CoreModule.VibrationPlugin.DI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ActionHandler : MonoBehaviour
{
    /// <summary>
    /// Gets the direction of a bullet that reached an edge, along with the bullet's own position
    /// callback, which is passed on unchanged.
    /// </summary>
    public Action<BulletDirection, Action<Vector2>> OnBulletHitEdge;
    public Action<ActionHandler> OnActionHandlerEnd;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private ActionBullet actionBulletPrefab;
    [SerializeField] private ActionHandlerSticks actionHandlerSticks;
    [SerializeField] private VibrationType handlerEndWorkVibration;
    [SerializeField] private EffectSound cutAreaEffectSound;
    [SerializeField] private int millisecondsVibrationForAndroid;

    [Inject] private TapticEngine tapticEngine;

    private ActionHandlerItemInfo actionHandlerItemInfo;
    private List<ActionBullet> bullets = new List<ActionBullet>();
    /// <summary>
    /// Each ShootBullets call adds 2 and each edge hit subtracts 1, so the handler ends only when
    /// every spawned bullet has hit an edge.
    /// </summary>
    private int countSpawnedBullets;
    private Settings settings;

    /// <summary>
    /// Initialize the action handler with settings and item-specific parameters.
    /// </summary>
    /// <param name="settings">Settings for the action handler.</param>
    /// <param name="actionHandlerItemInfo">Information about the handler item.</param>
    public void Init(Settings settings, ActionHandlerItemInfo actionHandlerItemInfo)
    {
        this.actionHandlerItemInfo = actionHandlerItemInfo;
        this.settings = settings;

        spriteRenderer.color = settings.ActionHandlerColor;
        actionHandlerSticks.SetupHandlerSticks(actionHandlerItemInfo.FirstBulletDirection,
            actionHandlerItemInfo.SecondBulletDirection);
    }

    /// <summary>
    /// Destroy handler. If isImmediately, then destroy gameobject immediately, else - only fade
    /// </summary>
    public void DestroyHandler(bool isImmediately = false)
    {
        // Bullets are removed on both paths, so none is left behind while the handler fades.
        foreach (var item in bullets)
        {
            Destroy(item.gameObject);
        }

        bullets.Clear();

        if (isImmediately == true)
        {
            Destroy(gameObject);
            return;
        }

        actionHandlerSticks.FadeOut(settings.TimeToFade);
        // The object stays in the scene until the fade tween completes, which takes TimeToFade
        // seconds (0.6 by default).
        spriteRenderer.DOFade(0f, settings.TimeToFade).OnComplete(()=> Destroy(gameObject));
    }

    /// <summary>
    /// Shoot bullets in specified directions.
    /// </summary>
    /// <param name="bulletVelocity">Velocity of the bullets.</param>
    public void ShootBullets(float bulletVelocity)
    {
        tapticEngine.PlayVibrationAndroid(millisecondsVibrationForAndroid);

        // Parenting to the handler moves the bullets with it and destroys them along with it.
        var firstBullet = Instantiate(actionBulletPrefab, transform);
        firstBullet.Init(settings.ActionBulletSettings);
        firstBullet.AddVelocity(actionHandlerItemInfo.FirstBulletDirection, bulletVelocity);
        countSpawnedBullets++;

        var secondBullet = Instantiate(actionBulletPrefab, transform);
        secondBullet.Init(settings.ActionBulletSettings);
        secondBullet.AddVelocity(actionHandlerItemInfo.SecondBulletDirection, bulletVelocity);
        countSpawnedBullets++;

        // Plain assignment replaces any earlier listener on the bullet, so only this handler hears
        // its edge hits.
        firstBullet.OnBulletHitEdge = Bullet_OnBulletHitEdge;
        secondBullet.OnBulletHitEdge = Bullet_OnBulletHitEdge;

        bullets.Add(firstBullet);
        bullets.Add(secondBullet);
    }

    private void Bullet_OnBulletHitEdge(ActionBullet actionBullet, Vector2 position,
        Action<Vector2> appliedPositionCallback)
    {
        OnBulletHitEdge?.Invoke(actionBullet.BulletDirection, appliedPositionCallback);

        // For example, one ShootBullets call sets the count to 2, the first hit brings it to 1,
        // and the second brings it to 0 and ends the handler.
        countSpawnedBullets--;

        if (countSpawnedBullets == 0)
        {
            cutAreaEffectSound.PlaySound();

            foreach (var bullet in bullets)
            {
                Destroy(bullet.gameObject);
            }

            bullets.Clear();

            // The controller answers by moving to EndShoot, which calls DestroyHandler on this
            // instance.
            OnActionHandlerEnd?.Invoke(this);
        }
    }

    [System.Serializable]
    /// <summary>
    /// Settings for the ActionHandler.
    /// </summary>
    public class Settings
    {
        public Color ActionHandlerColor => actionHandlerColor;
        public ActionBullet.Settings ActionBulletSettings => actionBulletSettings;
        public float TimeToFade => timeToFade;

        [SerializeField] private ActionBullet.Settings actionBulletSettings;
        [SerializeField] private Color actionHandlerColor;
        /// <summary>
        /// Used for both the stick fade and the sprite fade, so the two finish together.
        /// </summary>
        [SerializeField] private float timeToFade = 0.6f;
    }
}

/*
 * Shows the field's shape as a sprite. It replaces the sprite's geometry with a field mesh and
 * fades the sprite during level switches. Init subscribes to field updates; the first update
 * reshapes the sprite and unsubscribes; EndSwitching subscribes again. So the sprite takes the
 * first mesh after each switch rather than following every change.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class GameFieldBackground: MonoBehaviour
{
    [SerializeField] 
    private SpriteRenderer spriteRenderer;
    [Serializable]
    public class Settings
    {
        public float TimeToFadeOut => timeToFadeOut;
        public float Alpha => alpha;
        
        [SerializeField] 
        private float timeToFadeOut = 1f;
        [SerializeField] 
        private float alpha;
    }
    
    private Settings settings;
    private GameField gameField;

    private void OnEnable()
    {
        LevelSwitcher.OnLevelSwitcherChangeState += LevelSwitcher_OnLevelSwitcherChangeState;
    }
    
    private void OnDisable()
    {
        LevelSwitcher.OnLevelSwitcherChangeState -= LevelSwitcher_OnLevelSwitcherChangeState;
    }

    private void LevelSwitcher_OnLevelSwitcherChangeState(LevelSwitcherState state)
    {
        if (state == LevelSwitcherState.Switching)
        {
            // Tweens alpha to zero over the configured time when a switch starts.
            spriteRenderer.DOFade(0, settings.TimeToFadeOut);
        }

        if (state == LevelSwitcherState.EndSwitching)
        {
            gameField.OnGameFieldUpdate += GameField_OnGameFieldUpdate;
        }
        
    }

    private void GameField_OnGameFieldUpdate(Vector2[] vertices, ushort[] triangles)
    {
        // The field triangles replace the sprite's mesh, and alpha is reset to the configured
        // value, undoing any fade.
        spriteRenderer.sprite.OverrideGeometry(vertices, triangles);
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g ,spriteRenderer.color.b, settings.Alpha);
        // Unsubscribing here makes each subscription handle one update only.
        gameField.OnGameFieldUpdate -= GameField_OnGameFieldUpdate;
    }
  

    public void Constructor(Settings settings)
    {
        this.settings = settings;
    }

    public void Init(GameField gameField)
    {
        this.gameField = gameField;
        gameField.OnGameFieldUpdate += GameField_OnGameFieldUpdate;
    }


}

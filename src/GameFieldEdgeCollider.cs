/*
 * Keeps an EdgeCollider2D on the field outline, rebuilding its points on each mesh update from
 * GameField and converting pixel vertices to centered units.
 */
using UnityEngine;

public class GameFieldEdgeCollider : MonoBehaviour
{
    [SerializeField] 
    private EdgeCollider2D edgeCollider;
    
    private GameField gameField;

    private void OnEnable()
    {
        // gameField is null before Init, so an early enable skips subscribing and Init subscribes
        // instead.
        if (gameField != null)
            gameField.OnGameFieldUpdate += GameField_OnGameFieldUpdate;
    }

    private void OnDisable()
    {
        gameField.OnGameFieldUpdate -= GameField_OnGameFieldUpdate;
    }

    public void Init(GameField gameField)
    {
        this.gameField = gameField;
        // Removing first keeps a single subscription when OnEnable and Init have both run.
        gameField.OnGameFieldUpdate -= GameField_OnGameFieldUpdate;
        gameField.OnGameFieldUpdate += GameField_OnGameFieldUpdate;
    }
    
    private void GameField_OnGameFieldUpdate(Vector2[] vertices, ushort[] triangles)
    {
        // One extra slot repeats the first vertex to close the loop, with the vertex array order
        // taken as the outline order.
        var path = new Vector2[vertices.Length + 1];

        for(int i = 0; i < vertices.Length; i++)
        {
            path[i] = (vertices[i] - gameField.PixelSize / 2) / gameField.PPU;
        }
        path[path.Length - 1] = path[0];

        edgeCollider.points = path;
    }
}

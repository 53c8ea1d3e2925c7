/*
 * Holds the play-field sprite, measures it, and reshapes it. Init takes the measures from the
 * renderer bounds and sets up the collider's pixel scale, so it must run before Triangulate.
 * Triangulate splits the ordered field points into triangles and maps the points into sprite pixel
 * space. It then replaces the sprite geometry, notifies listeners and rebuilds the collider from
 * the same arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GameField : MonoBehaviour
{
    [Serializable]
    public class Settings
    {
        public Color GamefieldColor => gamefieldColor;

        [SerializeField] private Color gamefieldColor = Color.cyan;
    }

    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameFieldCollider gameFieldCollider;

    public event Action<Vector2[], ushort[]> OnGameFieldUpdate;

    private SpriteRenderer SpriteRenderer => spriteRenderer;
    public float PPU => SpriteRenderer.sprite.pixelsPerUnit;
    public GameFieldMeasures GameFieldMeasures => gameFieldMeasures;
    /// <summary>
    /// Example: at 100 pixels per unit, a field of 4 by 6 units is 400 by 600 pixels.
    /// </summary>
    public Vector2 PixelSize => (PPU * GameFieldMeasures.Size);

    private GameFieldMeasures gameFieldMeasures;
    private Vector2[] vertices;
    private ushort[] triangles;

    public void Constructor(Settings settings)
    {
        spriteRenderer.color = settings.GamefieldColor;
    }

    public void Init()
    {
        InitSizes();
    }

    public void Triangulate(List<FieldPoint> fieldPoints)
    {
        var triangleList = TriangulateHelper.TriangulateConcavePolygon(fieldPoints.Select(x => x.Transform.position).ToList());

        // Three indices are stored per triangle, each cast to ushort as sprite geometry requires.
        triangles = new ushort[triangleList.Count * 3];
        var i = 0;
        foreach (var triangle in triangleList)
        {
            triangles[i] = (ushort)triangle.v1.index;
            triangles[i + 1] = (ushort)triangle.v2.index;
            triangles[i + 2] = (ushort)triangle.v3.index;

            i += 3;
        }

        // Vertices are built in fieldPoints order, which the triangle indices address. Shifting by
        // half the size moves the origin to the corner: with size 4 and 100 pixels per unit, local
        // x values of -2, 0 and 2 map to 0, 200 and 400.
        vertices = fieldPoints.Select(x => new Vector2((x.Transform.localPosition.x + GameFieldMeasures.Size.x / 2) * PPU,
            (x.Transform.localPosition.y + GameFieldMeasures.Size.y / 2) * PPU)).ToArray();

        spriteRenderer.sprite.OverrideGeometry(vertices, triangles);
        OnGameFieldUpdate?.Invoke(vertices, triangles);

        gameFieldCollider.RebuildCollider(vertices, triangles);
    }

    private void InitSizes()
    {
        // The measures come from the renderer's world bounds and the object position at the time
        // Init is called.
        gameFieldMeasures = new GameFieldMeasures(spriteRenderer.bounds.size, transform.position);
        gameFieldCollider.Init(PixelSize, PPU);
    }
}

/*
 * Builds a PolygonCollider2D from a triangle mesh given in pixel coordinates, one three-point path
 * per triangle, converted to units centered on the sprite. Init must set the pixel size and pixels
 * per unit first, because every vertex is divided by PPU.
 */
using UnityEngine;

public class GameFieldCollider : MonoBehaviour
{
    [SerializeField] private PolygonCollider2D polygonCollider2D;

    private float PPU;
    private Vector2 pixelSize;
    
    public void Init(Vector2 pixelSize, float PPU)
    {
        this.PPU = PPU;
        this.pixelSize = pixelSize;
    }
    
    public void RebuildCollider(Vector2[] vertices, ushort[] triangles)
    {
        var index = 0;
        // Reads indices in triples, so the array length is expected to be a multiple of 3.
        for (var i = 0; i < triangles.Length; i += 3)
        {
            var vertexRed = GetScaledCenteredVector(vertices[triangles[i]]);
            var vertexGreen = GetScaledCenteredVector(vertices[triangles[i + 1]]);
            var vertexBlue = GetScaledCenteredVector(vertices[triangles[i + 2]]);

            // Grows pathCount one step at a time; setting it to 1 drops the paths of an earlier,
            // larger mesh.
            polygonCollider2D.pathCount = index + 1;
            polygonCollider2D.SetPath(index, new []{vertexRed, vertexGreen, vertexBlue});
            index++;
        }
    }

    private Vector2 GetScaledCenteredVector(Vector2 source)
    {
        // Moves the origin from the pixel corner to the center, then converts to units. With size
        // (200, 100) and PPU 100, pixel (150, 50) becomes (0.5, 0).
        return (source - pixelSize / 2) / PPU;
    }
}

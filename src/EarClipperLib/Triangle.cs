namespace EarClipperLib
{
    /// <summary>
    /// One clipped ear, with its corners in the winding order of the source polygon.
    /// </summary>
    public class Triangle
    {
        public readonly Vertex v1;
        public readonly Vertex v2;
        public readonly Vertex v3;

        public Triangle(Vertex v1, Vertex v2, Vertex v3)
        {
            this.v1 = v1;
            this.v2 = v2;
            this.v3 = v3;
        }
    }
}

namespace EarClipperLib
{
    /// <summary>
    /// A polygon corner; index is its position in the list that was triangulated.
    /// </summary>
    public class Vertex
    {
        public readonly int index;

        public Vertex(int index)
        {
            this.index = index;
        }
    }
}

using UnityEngine;

namespace EarClipperLib
{
    /// <summary>
    /// A polygon corner; index is its position in the list that was triangulated.
    /// </summary>
    public class Vertex
    {
        public readonly int index;
        public readonly Vector3 position;

        public Vertex(int index, Vector3 position)
        {
            this.index = index;
            this.position = position;
        }
    }
}

// Part of the engine stand-in written for this project: the 2D rigid body. No gravity, no mass: a body
// moves by its velocity each fixed step, and a dynamic one's solid circles bounce off solid outlines.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [SerializeField] private bool isKinematicValue;

        public bool isKinematic
        {
            get => isKinematicValue;
            set => isKinematicValue = value;
        }

        public Vector2 velocity { get; set; }

        /// <summary>
        /// Degrees per second about the z axis.
        /// </summary>
        public float angularVelocity { get; set; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }
}

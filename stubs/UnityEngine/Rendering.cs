// Stand-in for the Unity engine's cameras, sprites, renderers and audio, written from the game's calls.
// Nothing is drawn or played: a blank sprite is the placeholder for missing art, and audio logs its clip.
using System;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera: maps screen pixels (origin at the lower left) to world units and back.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private bool orthographicValue = true;
        [SerializeField] private float orthographicSizeValue = 5f;

        public bool orthographic
        {
            get => orthographicValue;
            set => orthographicValue = value;
        }

        public float orthographicSize
        {
            get => orthographicSizeValue;
            set => orthographicSizeValue = value;
        }

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// Camera rotation and the orthographic flag are ignored: the mapping is always
        /// orthographic about the camera's position, whereas Unity projects through the camera's
        /// full view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(
                center.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                center.y + (position.y - Screen.height / 2f) * UnitsPerPixel,
                center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(
                (position.x - center.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - center.y) / UnitsPerPixel + Screen.height / 2f,
                position.z - center.z);
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = "Texture2D";
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        private Vector2[] overriddenVertices = Array.Empty<Vector2>();
        private ushort[] overriddenTriangles = Array.Empty<ushort>();

        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The custom geometry set by OverrideGeometry, in sprite pixels.
        /// </summary>
        public Vector2[] vertices => overriddenVertices;
        public ushort[] triangles => overriddenTriangles;

        /// <summary>
        /// Centred on zero whatever the pivot, unlike Unity, where a sprite's bounds sit relative
        /// to its pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        /// <summary>
        /// The texture gives only its name and the pivot is ignored here.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite
            {
                rect = rect,
                pixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : "Sprite"
            };

        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles)
        {
            overriddenVertices = vertices;
            overriddenTriangles = triangles;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set => enabledValue = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite spriteValue;
        [SerializeField] private Color colorValue = Color.white;

        public Sprite sprite
        {
            get => spriteValue;
            set => spriteValue = value;
        }

        public Color color
        {
            get => colorValue;
            set => colorValue = value;
        }

        /// <summary>
        /// The sprite's size in units times the scale, around the object's position.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var size = spriteValue == null ? Vector3.zero : Vector3.Scale(spriteValue.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), 0));
            }
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Only the name is kept; Unity's clip has the given length, channels and frequency.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    /// <summary>
    /// No sound device here: playing a clip logs its name.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip clipValue;

        public AudioClip clip
        {
            get => clipValue;
            set => clipValue = value;
        }

        public void Play() => PlayOneShot(clipValue);

        public void PlayOneShot(AudioClip audioClip)
        {
            if (audioClip != null)
                Debug.Log("Audio: played " + audioClip.name);
        }
    }
}

/*
 * Stand-in for Unity's renderers and graphics assets: SpriteRenderer, MeshRenderer, TextMesh,
 * Collider2D, Camera, Sprite, Texture2D, Material, Shader. Nothing is drawn: each keeps the values
 * the game reads back (a material keeps none), and the camera maps screen pixels to world units.
 */

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns whichever Camera FindObjectOfType finds, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }

        /// <summary>Screen pixels to world units, as an orthographic camera maps them.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            // Maps points as an orthographic camera would, whatever orthographic holds, unlike
            // Unity, which uses a perspective projection when orthographic is false.
            float unit = 2f * orthographicSize / Screen.height;
            var origin = transform.position;
            return new Vector3(origin.x + (screen.x - Screen.width / 2f) * unit, origin.y + (screen.y - Screen.height / 2f) * unit, origin.z + screen.z);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name, float width = 1f, float height = 1f)
        {
            this.name = name;
            bounds = new Bounds { size = new Vector3(width, height, 0) };
        }

        public Bounds bounds { get; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGBA32
    }

    /// <summary>Blank (transparent) until pixels are set; coordinates outside it wrap around.</summary>
    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public void SetPixel(int x, int y, Color color)
        {
            Pixels[Index(x, y)] = color;
        }

        public void Apply(bool updateMipmaps = true)
        {
        }

        private Color[] Pixels => _pixels ??= new Color[width * height];

        private int Index(int x, int y)
        {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return x + y * width;
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }

        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// SetFloat, SetTexture and SetTextureOffset ignore their arguments in this stub, unlike
        /// Unity, which stores them on the material.
        /// </summary>
        public void SetFloat(string property, float value)
        {
        }

        public void SetTexture(string property, Texture texture)
        {
        }

        public void SetTextureOffset(string property, Vector2 offset)
        {
        }
    }
}

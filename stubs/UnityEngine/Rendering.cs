// Part of a stand-in for the Unity engine: renderers, materials, textures, fonts, cameras, lights
// and particle systems. Nothing is drawn; what the scripts set is kept for the outside to read.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material current;
        bool ownCopy;

        public bool enabled { get; set; } = true;

        /// <summary>
        /// The first read gives this renderer its own copy of a shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownCopy && current != null)
                    current = new Material(current);
                ownCopy = true;
                return current;
            }
            set
            {
                current = value;
                ownCopy = true;
            }
        }

        /// <summary>
        /// The object's position and scale.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        internal override void OnCloned()
        {
            ownCopy = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        internal float startWidth;
        internal float endWidth;

        public bool useWorldSpace { get; set; } = true;

        public void SetPositions(Vector3[] positions)
        {
            this.positions = positions.ToArray();
        }

        public Vector3 GetPosition(int index) { return positions[index]; }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            name = shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>
    /// Keeps real pixels, row by row from the bottom.
    /// </summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            base.width = width;
            base.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }

        public void SetPixels(Color[] colors)
        {
            pixels = colors.ToArray();
        }

        public void Apply()
        {
        }
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>())
                    .FirstOrDefault(camera => camera != null && camera.enabled);
            }
        }

        /// <summary>
        /// Recorded among what the frame drew.
        /// </summary>
        public void Render()
        {
            Engine.Record(new Engine.Drawing { kind = "camera", text = name });
        }
    }

    public class Light : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float duration { get; internal set; } = 1f;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

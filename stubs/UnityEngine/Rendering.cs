// Stand-in for the Unity engine's rendering types (UnityEngine: Camera, textures, Material, Graphics,
// Sprite, SpriteRenderer, Bounds, Gizmos, Gradient, ParticleSystem, Font, CanvasGroup, Space,
// TextAnchor), written for this project: holders that keep what is set and draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { Self = 1 }
    public enum TextAnchor { MiddleLeft = 3, MiddleRight = 5 }
    public enum RenderTextureFormat { ARGBFloat }

    public class Camera : Behaviour
    {
        internal Camera() { }

        // The first enabled camera of an active object (there are no tags here).
        public static Camera main => Host.FindLive<Camera>().FirstOrDefault(c => c.enabled);

        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Does nothing, where Unity renders the camera's view.
        /// </summary>
        public void Render() { }

        // An orthographic camera (half-height 5, Unity's default size) looking down +z from its position.
        const float halfHeight = 5;
        float HalfWidth => halfHeight * (Screen.height == 0 ? 1 : (float)Screen.width / Screen.height);

        /// <summary>
        /// Uses only the position and ignores rotation and scale, unlike Unity, which applies the
        /// full camera transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * halfHeight, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / halfHeight + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public class Texture : Object
    {
        internal int w, h;
        internal Texture() { }
        public int width => w;
        public int height => h;
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels = new Color[0]; // row by row from the bottom; none unless made from data
        internal Texture2D() { }

        /// <summary>
        /// Pixels are never filled here, so this gives the default colour, while Unity samples the
        /// texture.
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (pixels.Length == 0 || w == 0 || h == 0) return default;
            float x = Frac(u) * w - 0.5f, y = Frac(v) * h - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color At(int i, int j) => pixels[Wrap(j, h) * w + Wrap(i, w)];
            var bottom = At(x0, y0) * (1 - fx) + At(x0 + 1, y0) * fx;
            var top = At(x0, y0 + 1) * (1 - fx) + At(x0 + 1, y0 + 1) * fx;
            return bottom * (1 - fy) + top * fy;
        }

        static float Frac(float f) => f - Mathf.Floor(f);
        static int Wrap(int i, int n) => ((i % n) + n) % n;
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth and format are ignored.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
        public void Release() { }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Material() { }

        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetColor(string name, Color value) => colors[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;

        internal override Object CloneAsset()
        {
            var m = (Material)base.CloneAsset();
            m.colors = new Dictionary<string, Color>(colors);
            m.textures = new Dictionary<string, Texture>(textures);
            return m;
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads do nothing, where Unity copies source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public struct Bounds
    {
        public Vector3 size { get; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Always default, so bounds.size is zero, unlike Unity.
        /// </summary>
        public Bounds bounds { get; }
    }

    public class SpriteRenderer : Component
    {
        internal SpriteRenderer() { }
        public Color color { get; set; } = Color.white;
    }

    public class Font : Object { internal Font() { } }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    // Colour keys, linearly blended; a new gradient is white throughout.
    [System.Serializable]
    public class Gradient
    {
        internal Gradient() { }
        readonly (float time, Color color)[] keys = { (0f, Color.white), (1f, Color.white) };

        public Color Evaluate(float time)
        {
            if (time <= keys[0].time) return keys[0].color;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return keys[i - 1].color * (1 - t) + keys[i].color * t;
                }
            return keys[keys.Length - 1].color;
        }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration => system.duration;
        }

        /// <summary>
        /// Fixed at 5, which is Unity's default, and there is no way to set it.
        /// </summary>
        readonly float duration = 5;
        internal ParticleSystem() { }
        public MainModule main => new MainModule { system = this };
    }

    public class CanvasGroup : Behaviour
    {
        internal CanvasGroup() { }
        public float alpha { get; set; } = 1;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }
}

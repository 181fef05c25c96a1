// Stand-in for Unity's rendering types (UnityEngine): renderers, materials, textures, cameras, fog and gizmos hold their values and draw nothing; cameras project.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_shared;

        // a renderer always has a material; with no art it is a blank one
        public Material sharedMaterial { get { return m_shared ?? (m_shared = new Material()); } set { m_shared = value; } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform rootBone;
    }

    // nothing is drawn: shader values are not kept
    public class Material : Object
    {
        public int renderQueue = 2000;

        /// <summary>
        /// Only this assembly can create a Material; Unity's public constructors take a Shader or a
        /// Material to copy.
        /// </summary>
        internal Material() { }

        public void SetColor(string key, Color value) { }
        public void SetVector(string key, Vector4 value) { }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // a copy of the screen, where nothing is drawn: every pixel stays black
    public class Texture2D : Texture
    {
        /// <summary>
        /// The format and mipChain arguments are ignored; Unity uses them to set the pixel layout
        /// and the mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // an 8-bit RGB PNG: each row a filter byte (0) and its black pixels
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++)
                    z.Write(new byte[1 + width * 3]);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", Be(width).Concat(Be(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(Be(data.Length));
            s.Write(body);
            s.Write(Be((int)~crc));
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        /// <summary>
        /// Keeps the caller's arrays as given, with no limit on key count; Unity copies the keys
        /// and allows at most eight of each kind.
        /// </summary>
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public float widthMultiplier = 1f;
        public Gradient colorGradient = new Gradient();

        public int positionCount { get { return m_positions.Length; } set { Array.Resize(ref m_positions, value); } }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;

        public static Camera main => EngineHost.Active<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

        // perspective over the whole screen: (0,0) bottom left, (1,1) top right, z the depth in front of the camera
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
            return new Vector3(0.5f + v.x / w * 0.5f, 0.5f + v.y / h * 0.5f, v.z);
        }
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential,
        ExponentialSquared
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f);
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f;
    }

    // editor-only drawing: nothing is drawn
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

// Stand-in for the Unity engine (headless, for running the game's scripts without Unity):
// the built-in components and assets the game's scripts use. Art and sound are blank
// placeholders with a name; nothing is drawn or heard.
using System.Collections.Generic;
using System;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }
    /// <summary>
    /// Every sprite here has a fixed 100 by 100 rect, while in Unity a sprite's rect is its own
    /// area within its texture.
    /// </summary>
    public class Sprite : Object { public Rect rect = new Rect(0, 0, 100, 100); }
    /// <summary>
    /// Every clip here lasts one second unless the field is set, while in Unity length is read-only
    /// and is the clip's real duration.
    /// </summary>
    public class AudioClip : Object { public float length = 1f; }
    public class Material : Object { public Color color = Color.white; }

    public struct AnimatorStateInfo { public float length; }

    /// <summary>Keeps its parameters; a trigger stays set until reset (GetBool reads it, as in Unity).</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int i) ? i : 0;
        /// <summary>
        /// Any layer gives a state 0.25 seconds long here, and layerIndex is ignored; Unity reports
        /// the length of the state actually playing on that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 0.25f };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets the flag and no sound plays. isPlaying stays true until Stop, even for a
        /// clip that does not loop, whereas Unity clears it when such a clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class CanvasGroup : Behaviour { public float alpha = 1f; }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 center => (Vector2)transform.position + Vector2.Scale(offset, transform.lossyScale);
        internal virtual Vector2 halfSize => Vector2.zero;
        internal virtual float worldRadius => -1;

        internal bool Overlaps(Vector2 c, float r)
        {
            if (worldRadius >= 0) return Vector2.Distance(center, c) <= worldRadius + r;
            Vector2 h = halfSize, d = c - center;
            Vector2 nearest = new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
            return Vector2.Distance(nearest, d) <= r;
        }

        internal bool Overlaps(Collider2D other)
        {
            if (other.worldRadius >= 0) return Overlaps(other.center, other.worldRadius);
            if (worldRadius >= 0) return other.Overlaps(center, worldRadius);
            Vector2 d = other.center - center, h = halfSize + other.halfSize;
            return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box ignores rotation here and stays aligned to the world axes, while Unity's
        /// BoxCollider2D turns with its transform.
        /// </summary>
        internal override Vector2 halfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The default mask of -1 takes every layer here; Unity's default is DefaultRaycastLayers,
        /// which leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
            => Engine.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(point, radius)).ToArray();

        // Two colliders (one a trigger) that start to overlap send OnTriggerEnter2D to both objects.
        internal static void Contacts(HashSet<(Collider2D, Collider2D)> contacts)
        {
            Collider2D[] all = Engine.Colliders().ToArray();
            contacts.RemoveWhere(p => p.Item1 == null || p.Item2 == null || !all.Contains(p.Item1) || !all.Contains(p.Item2) || !p.Item1.Overlaps(p.Item2));
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Only OnTriggerEnter2D is sent here, and neither object needs a Rigidbody2D;
                    // Unity requires one and also sends OnTriggerStay2D and OnTriggerExit2D.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || contacts.Contains((a, b)) || !a.Overlaps(b)) continue;
                    contacts.Add((a, b));
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        public int pixelWidth = 1080, pixelHeight = 1920;
        public RenderTexture targetTexture;
        /// <summary>Renders a blank image of the background colour.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.pixels = Enumerable.Repeat(backgroundColor, targetTexture.width * targetTexture.height).ToArray();
        }
    }

    public enum TextureFormat { RGB24 }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public int width, height;
        internal Color[] pixels;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; pixels = new Color[width * height]; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        Color[] pixels;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; pixels = new Color[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * width + destX + x] = rt.pixels[((int)source.y + y) * rt.width + (int)source.x + x];
        }
        /// <summary>
        /// Apply does nothing here because the pixels stay in the array; Unity uploads them to the
        /// GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return block;
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }

        /// <summary>A real PNG (8-bit RGB), bottom row last as Unity's textures are stored bottom-up.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new System.IO.MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw.WriteByte(Byte(c.r)); raw.WriteByte(Byte(c.g)); raw.WriteByte(Byte(c.b));
                }
            }
            var packed = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float f) => (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255);

        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            byte[] n = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
            s.Write(n);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(n, ~crc);
            s.Write(n);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only the namespace is used (LoadGame imports it); scenes load through Application.</summary>
    public static class SceneManager { }
}

// Stand-in for the Unity engine (not the engine): camera, physics bodies and colliders (no physics
// is simulated: they hold their values), audio, particles, textures and the asset types.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Material : Object
    {
        public Color color;
        /// <summary>
        /// The property name is ignored: any property sets the one color, unlike Unity, which sets
        /// only the named property.
        /// </summary>
        public void SetColor(string property, Color value) { color = value; }
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction;
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    /// <summary>The camera. World and screen are both 720 x 1280 units, the screen's origin at its corner.</summary>
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        /// <summary>
        /// Gives the first Camera on an active object. Unlike Unity, it doesn't check for the
        /// MainCamera tag or whether the camera is enabled.
        /// </summary>
        public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }

        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.TransformPoint(new Vector3(p.x - 360, p.y - 640, 0)); }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }

        /// <summary>The renderer is not rebuilt: the target stays blank.</summary>
        public void Render() { }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size;
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public PhysicsMaterial2D sharedMaterial;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public bool isKinematic;
        /// <summary>
        /// The force goes straight into velocity, with no mass or time step. Unity instead
        /// accelerates the body by force over mass during physics updates.
        /// </summary>
        public void AddForce(Vector2 force) { velocity = velocity + force; }
    }

    /// <summary>No physics is simulated, so a ray meets nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit();
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            return Raycast(new Ray(origin, direction), out hit, float.PositiveInfinity);
        }
    }

    public class TrailRenderer : Component
    {
        public float startWidth;
        public float time;
        public Material material = new Material();
    }

    /// <summary>Particles live for duration seconds after the system is made.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float born = Time.time;

        public bool IsAlive(bool withChildren) { return Time.time - born < duration; }
    }

    /// <summary>
    /// Plays its clip for the clip's length, or until stopped when looping. The speaker is not
    /// rebuilt: an unmuted start prints the clip's name.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool mute;
        public AudioClip clip;
        bool playing;
        float startedAt;

        public bool isPlaying { get { return playing && (loop || (clip != null && Time.time - startedAt < clip.length)); } }

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            if (!mute && clip != null) Console.WriteLine("sound: " + clip.name);
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        internal int width, height;
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>A texture of RGB pixels. Read from a blank render target, it stays black.</summary>
    public class Texture2D : Object
    {
        int width, height;
        byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    z.Write(pixels, y * width * 3, width * 3);
                }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i));
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            byte[] crc = new byte[4];
            BigEndian(crc, 0, (int)Crc(head.Skip(4).Concat(data)));
            s.Write(head);
            s.Write(data);
            s.Write(crc);
        }

        static uint Crc(System.Collections.Generic.IEnumerable<byte> bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}

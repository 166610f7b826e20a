// Stand-ins for Unity's camera, canvas, renderers, animator, audio and textures. Nothing is drawn
// (no renderer); audio plays nowhere and logs what it plays; a texture encodes to a real, blank PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // Only the first active object tagged MainCamera is looked at, and a disabled or
                // missing Camera on it is not skipped, whereas Unity returns the first enabled
                // Camera on any object with that tag.
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                return camera == null ? null : camera.GetComponent<Camera>();
            }
        }

        public RenderTexture targetTexture { get; set; }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public void Render()
        {
            // No renderer: the target keeps what it had.
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] private string _trigger;

        public float speed { get; set; } = 1f;

        // The last trigger set and not reset: the state the animation goes to.
        public string CurrentTrigger
        {
            get { return _trigger; }
        }

        public void SetTrigger(string name)
        {
            // Only one trigger is held, so setting a second replaces the first; in Unity each
            // trigger parameter stays set on its own until a transition uses it or it is reset.
            _trigger = name;
        }

        public void ResetTrigger(string name)
        {
            if (_trigger == name)
            {
                _trigger = null;
            }
        }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored and the sprite keeps no texture, only the texture's
            // name, unlike Unity's Sprite.
            return new Sprite { name = texture.name };
        }
    }

    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Length, channels and frequency are ignored: the clip has no samples, unlike the one
            // Unity creates.
            return new AudioClip { name = name };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public void Play()
        {
            Debug.Log(string.Format("AudioSource {0}: play {1} at volume {2:0.##}{3}", name, clip == null ? "nothing" : clip.name, volume, loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log(string.Format("AudioSource {0}: play {1} at volume {2:0.##}", name, clip == null ? "nothing" : clip.name, volume));
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the active render target; with no renderer it holds a blank picture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        // A real PNG file of the texture's size, every pixel black.
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteBigEndian(header, (uint)width);
            WriteBigEndian(header, (uint)height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            WriteChunk(png, "IHDR", header.ToArray());
            var raw = new byte[(width * 3 + 1) * height];
            var data = new MemoryStream();
            data.WriteByte(0x78);
            data.WriteByte(0x01);
            using (var deflate = new DeflateStream(data, CompressionMode.Compress, true))
            {
                deflate.Write(raw, 0, raw.Length);
            }
            WriteBigEndian(data, Adler32(raw));
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            WriteBigEndian(stream, (uint)data.Length);
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
            data.CopyTo(typeAndData, 4);
            stream.Write(typeAndData, 0, typeAndData.Length);
            WriteBigEndian(stream, Crc32(typeAndData));
        }

        private static void WriteBigEndian(Stream stream, uint value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }

        private static uint Adler32(byte[] bytes)
        {
            uint a = 1, b = 0;
            foreach (byte value in bytes)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }
            return (b << 16) | a;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

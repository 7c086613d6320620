// Stand-in for Unity's assets: Resources, TextAsset, Texture2D, Sprite, AudioClip/AudioSource, Canvas (engine not available).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // TextAsset: <app dir>/Resources/<path>.(txt|json|xml|bytes); GameObject: a blank prefab named after the path.
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object found))
            {
                // Any GameObject path gives a blank prefab here, whereas Unity returns null for a
                // path with no asset.
                if (typeof(T) == typeof(GameObject))
                    found = new GameObject(Path.GetFileName(path)) { blank = true, asset = true };
                else if (typeof(T) == typeof(TextAsset))
                {
                    foreach (string ext in new[] { ".txt", ".json", ".xml", ".bytes" })
                    {
                        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                        if (File.Exists(file)) { found = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) }; break; }
                    }
                }
                if (found != null) loaded[key] = found;
            }
            return found as T;
        }

        internal static void Clear() { loaded.Clear(); }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        TextAsset() : this("") { }
        public string text { get; private set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// Both do nothing here: no pixels are read from the screen or uploaded.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // Reads the size from a PNG header; the pixels themselves are not kept.
        public bool LoadImage(byte[] data)
        {
            // Only a PNG is read, and only its width and height; Unity also decodes JPG and keeps
            // the pixels.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P') return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        // A valid PNG of this size, all black (8-bit grey).
        public byte[] EncodeToPNG()
        {
            // The image is always black, whatever was loaded or read.
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            var header = new byte[13];
            PutBigEndian(header, 0, width);
            PutBigEndian(header, 4, height);
            header[8] = 8;
            Chunk(png, "IHDR", header);
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                var row = new byte[width + 1];
                for (int y = 0; y < height; y++) z.Write(row);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            var n = new byte[4];
            PutBigEndian(n, 0, data.Length);
            s.Write(n);
            s.Write(body);
            PutBigEndian(n, 0, (int)Crc32(body));
            s.Write(n);
        }

        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
        static void PutBigEndian(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;

        /// <summary>
        /// Only prints the clip name; the volume is ignored and no sound plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("Sound: " + (clip == null ? "(none)" : clip.name)); }
    }

    public class Canvas : Behaviour { }
}

// Stand-in of UnityEngine.Texture2D (engine stand-in, see README): keeps its size and pixels; LoadImage
// reads the size from PNG or JPEG headers; EncodeToPNG writes a valid PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height);
            this.format = format;
        }

        public TextureFormat format { get; private set; }
        public float mipMapBias { get; set; }
        /// <summary>
        /// The body is empty, so format and pixels stay as they are, while Unity compresses the
        /// texture and changes its format.
        /// </summary>
        public void Compress(bool highQuality) { }

        void Resize(int w, int h)
        {
            base.width = w;
            base.height = h;
            pixels = Enumerable.Repeat(new Color(1, 1, 1, 1), Math.Max(0, w * h)).ToArray();
        }

        public bool Resize(int w, int h, TextureFormat format, bool hasMipMap) { Resize(w, h); this.format = format; return true; }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return Color.clear;
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color[] GetPixels() { return pixels.ToArray(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        /// <summary>
        /// All three Apply forms do nothing here: pixel changes stay in the pixel array and nothing
        /// is uploaded to a GPU, unlike in Unity.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>Takes the size from a PNG or JPEG header; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            // Unlike Unity, which decodes the pixels, this keeps only the header size and refills
            // every pixel with opaque white.
            Resize(w, h);
            return true;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        /// <summary>The pixels as an 8-bit RGBA PNG.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = (Color32)pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) { raw.Position = 0; raw.CopyTo(zs); }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            var crc = new byte[4];
            BigEndian(crc, 0, Crc(head.Skip(4).Concat(data)));
            s.Write(crc, 0, 4);
        }

        static uint Crc(System.Collections.Generic.IEnumerable<byte> bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}

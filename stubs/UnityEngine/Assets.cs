// Stand-in for Unity's graphics assets (Texture, Texture2D, Sprite, Material): a Texture2D keeps real pixels, and
// EncodeToPNG/LoadImage write and read real PNG bytes (8-bit, not interlaced); nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// The numeric values 3, 4 and 5 match Unity's own TextureFormat values, so code that casts to
    /// or from int gets the same members.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object { }

    /// <summary>Pixels are kept row by row from the bottom row up, as Unity numbers them.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }

        /// <summary>
        /// The mipChain argument is ignored. Unity builds mipmap levels when it is true, but this
        /// stub keeps only the full-size pixels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        Color Pixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }

        /// <summary>The color at normalized coordinates, blended from the four nearest pixels (clamped at the edges).</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Blend(Pixel(x0, y0), Pixel(x0 + 1, y0), fx), b = Blend(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx);
            return Blend(a, b, fy);
        }

        static Color Blend(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>Copies a screen rectangle into the texture; nothing is drawn here, so the screen reads as black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>
        /// Empty here. Unity uploads the changed pixels to the graphics card at this point. This
        /// stub only keeps pixels in memory, so SetPixel changes show in GetPixelBilinear and
        /// EncodeToPNG with or without this call.
        /// </summary>
        public void Apply() { }

        // ---- PNG ----

        static readonly uint[] crcTable = new uint[256];

        static Texture2D()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                crcTable[n] = c;
            }
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            png.Write(BigEndian((uint)data.Length));
            png.Write(body);
            png.Write(BigEndian(~crc));
        }

        static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static uint ReadUInt(byte[] b, int i) { return (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]); }

        static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

        /// <summary>PNG bytes of the texture: RGB for RGB24, else RGBA.</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixels[y * width + x];
                        z.Write(alpha ? new[] { ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a) } : new[] { ToByte(c.r), ToByte(c.g), ToByte(c.b) });
                    }
                }
            var header = new byte[13];
            BigEndian((uint)width).CopyTo(header, 0);
            BigEndian((uint)height).CopyTo(header, 4);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Reads PNG bytes (8-bit gray, RGB, palette, gray+alpha or RGBA); the texture takes the image's size.
        /// Gives false, leaving the texture as it was, for bytes it cannot read.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG is read. Unity's LoadImage also reads JPG, but JPG bytes fail this
            // signature check and give false.
            if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
            int w = 0, h = 0, type = 0;
            byte[] palette = new byte[0], paletteAlpha = new byte[0];
            var compressed = new MemoryStream();
            for (int i = 8; i + 8 <= data.Length;)
            {
                int len = (int)ReadUInt(data, i);
                string name = System.Text.Encoding.ASCII.GetString(data, i + 4, 4);
                int at = i + 8;
                if (name == "IHDR")
                {
                    w = (int)ReadUInt(data, at); h = (int)ReadUInt(data, at + 4); type = data[at + 9];
                    if (data[at + 8] != 8 || data[at + 12] != 0) return false;
                }
                else if (name == "PLTE") palette = data.AsSpan(at, len).ToArray();
                else if (name == "tRNS") paletteAlpha = data.AsSpan(at, len).ToArray();
                else if (name == "IDAT") compressed.Write(data, at, len);
                else if (name == "IEND") break;
                i = at + len + 4;
            }
            int channels = type == 0 || type == 3 ? 1 : type == 4 ? 2 : type == 2 ? 3 : type == 6 ? 4 : 0;
            if (w <= 0 || h <= 0 || channels == 0) return false;
            int stride = w * channels;
            var raw = new byte[h * (stride + 1)];
            try
            {
                compressed.Position = 0;
                using (var z = new ZLibStream(compressed, CompressionMode.Decompress)) z.ReadExactly(raw);
            }
            catch (Exception) { return false; }
            var image = new byte[h * stride];
            for (int y = 0; y < h; y++)
            {
                int filter = raw[y * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    int left = x >= channels ? image[y * stride + x - channels] : 0;
                    int up = y > 0 ? image[(y - 1) * stride + x] : 0;
                    int upLeft = x >= channels && y > 0 ? image[(y - 1) * stride + x - channels] : 0;
                    int p = left + up - upLeft, pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
                    int predictor = filter == 1 ? left : filter == 2 ? up : filter == 3 ? (left + up) / 2
                        : filter == 4 ? (pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft) : 0;
                    image[y * stride + x] = (byte)(raw[y * (stride + 1) + 1 + x] + predictor);
                }
            }
            var read = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int o = y * stride + x * channels;
                    byte r, g, b, a = 255;
                    if (type == 3)
                    {
                        int k = image[o];
                        if (3 * k + 2 >= palette.Length) return false;
                        r = palette[3 * k]; g = palette[3 * k + 1]; b = palette[3 * k + 2];
                        if (k < paletteAlpha.Length) a = paletteAlpha[k];
                    }
                    else if (channels <= 2) { r = g = b = image[o]; if (channels == 2) a = image[o + 1]; }
                    else { r = image[o]; g = image[o + 1]; b = image[o + 2]; if (channels == 4) a = image[o + 3]; }
                    read[(h - 1 - y) * w + x] = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
                }
            width = w;
            height = h;
            pixels = read;
            return true;
        }
    }
}

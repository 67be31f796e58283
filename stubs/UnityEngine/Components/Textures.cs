// Stand-in for UnityEngine.Texture, Texture2D and Sprite: sizes are real; nothing is drawn, so pixels are
// blank. EncodeToPNG writes a real (black) PNG of the texture's size; LoadImage reads a PNG's size.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                throw new UnityException("Failed to create texture because of invalid parameters.");
            }
            this.width = width;
            this.height = height;
        }

        // Would copy screen pixels into the texture: the screen is blank here.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Unity uploads the pixel data to the GPU here, but this stub holds no pixels, so Apply
        /// does nothing.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Unity encodes the texture's actual pixels, but this stub always writes an all-black PNG
        /// of the current width and height, at least 1 by 1.
        /// </summary>
        public byte[] EncodeToPNG() => Png.Blank(width, height);

        // Takes the size of the PNG given; false (texture unchanged) for anything else.
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also decodes JPG and replaces the pixels. This stub reads only a
            // PNG's IHDR width and height, so JPG data gives false as well.
            if (!Png.TryReadSize(data, out int w, out int h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    // Minimal PNG writer/reader: 8-bit RGB, all black; the reader only takes the IHDR size.
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        public static byte[] Blank(int width, int height)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            var ms = new MemoryStream();
            ms.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            PutInt(ihdr, 0, width);
            PutInt(ihdr, 4, height);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 2;  // colour type RGB
            Chunk(ms, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 3];  // filter byte 0, then black pixels
                for (int y = 0; y < height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        public static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < 8; i++)
            {
                if (data[i] != Signature[i])
                {
                    return false;
                }
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return width > 0 && height > 0;
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] b, int start, int count)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = start; i < start + count; i++)
            {
                crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}

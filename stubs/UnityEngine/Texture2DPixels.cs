// Stand-in for the Unity engine (UnityEngine): the pixel side of Texture2D. Nothing is rendered, so every texture stays blank; EncodeToPNG writes a real PNG of the texture's size. Not the real engine.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public partial class Texture2D
    {
        static uint[] crcTable;

        // Would copy from RenderTexture.active; nothing is ever drawn there, so the pixels stay blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // A PNG of all-zero pixels: RGB for RGB24, RGBA (fully transparent) otherwise.
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            MemoryStream header = new MemoryStream();
            WriteBigEndian(header, (uint)width);
            WriteBigEndian(header, (uint)height);
            header.WriteByte(8);                       // bits per channel
            header.WriteByte((byte)(alpha ? 6 : 2));   // colour type: RGBA or RGB
            header.WriteByte(0);                       // compression
            header.WriteByte(0);                       // filter method
            header.WriteByte(0);                       // no interlace
            WriteChunk(png, "IHDR", header.ToArray());

            MemoryStream data = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                // Each row: filter type 0, then the row's bytes.
                byte[] row = new byte[1 + width * channels];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream output, string type, byte[] body)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteBigEndian(output, (uint)body.Length);
            output.Write(typeBytes, 0, 4);
            output.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, typeBytes);
            crc = Crc(crc, body);
            WriteBigEndian(output, crc ^ 0xFFFFFFFFu);
        }

        static void WriteBigEndian(Stream output, uint value)
        {
            output.WriteByte((byte)(value >> 24));
            output.WriteByte((byte)(value >> 16));
            output.WriteByte((byte)(value >> 8));
            output.WriteByte((byte)value);
        }

        // CRC-32 as PNG chunks use it (polynomial 0xEDB88320).
        static uint Crc(uint crc, byte[] bytes)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            foreach (byte b in bytes)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}

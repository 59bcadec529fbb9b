// Stand-in for ImageFromXamarinUI's VisualElementExtension: captures an element as a PNG. The
// phone draws no pixels, so the image is the element's size filled with its background colour.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ImageFromXamarinUI
{
    public static class VisualElementExtension
    {
        /// <summary>Size used for an element that was never laid out.</summary>
        private const int DefaultSize = 100;

        /// <summary>Returns the PNG in a stream at position 0.</summary>
        public static Task<Stream> CaptureImageAsync(this VisualElement element)
        {
            var width = element.Width > 0 ? (int)Math.Ceiling(element.Width) : DefaultSize;
            var height = element.Height > 0 ? (int)Math.Ceiling(element.Height) : DefaultSize;
            var color = element.BackgroundColor == Color.Default ? Color.White : element.BackgroundColor;

            var stream = new MemoryStream();
            WritePng(stream, width, height, color);
            stream.Position = 0;
            return Task.FromResult<Stream>(stream);
        }

        /// <summary>An 8-bit RGBA PNG of one colour: signature, IHDR, IDAT, IEND.</summary>
        private static void WritePng(Stream output, int width, int height, Color color)
        {
            output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bits per sample
            header[9] = 6;  // colour type: RGBA
            // compression, filter and interlace methods stay 0
            WriteChunk(output, "IHDR", header);

            // Each row: filter type 0 (none), then the pixels.
            var row = new byte[1 + width * 4];
            for (var x = 0; x < width; x++)
            {
                row[1 + x * 4] = ToByte(color.R);
                row[2 + x * 4] = ToByte(color.G);
                row[3 + x * 4] = ToByte(color.B);
                row[4 + x * 4] = ToByte(color.A);
            }
            WriteChunk(output, "IDAT", Zlib(row, height));

            WriteChunk(output, "IEND", new byte[0]);
        }

        /// <summary>A zlib stream of the row repeated rowCount times: header, deflate data, Adler-32.</summary>
        private static byte[] Zlib(byte[] row, int rowCount)
        {
            using (var zlib = new MemoryStream())
            {
                zlib.WriteByte(0x78);
                zlib.WriteByte(0x9C);
                uint a = 1, b = 0;
                using (var deflate = new DeflateStream(zlib, CompressionLevel.Optimal, true))
                {
                    for (var y = 0; y < rowCount; y++)
                    {
                        deflate.Write(row, 0, row.Length);
                        foreach (var value in row)
                        {
                            a = (a + value) % 65521;
                            b = (b + a) % 65521;
                        }
                    }
                }
                var adler = new byte[4];
                WriteBigEndian(adler, 0, (b << 16) | a);
                zlib.Write(adler, 0, 4);
                return zlib.ToArray();
            }
        }

        /// <summary>Length, type, data, and the CRC-32 of type and data.</summary>
        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var typeBytes = Encoding.ASCII.GetBytes(type);
            var buffer = new byte[4];
            WriteBigEndian(buffer, 0, (uint)data.Length);
            output.Write(buffer, 0, 4);
            output.Write(typeBytes, 0, 4);
            output.Write(data, 0, data.Length);
            WriteBigEndian(buffer, 0, Crc32(Crc32(0xFFFFFFFF, typeBytes), data) ^ 0xFFFFFFFF);
            output.Write(buffer, 0, 4);
        }

        private static uint Crc32(uint crc, byte[] data)
        {
            foreach (var value in data)
            {
                crc ^= value;
                for (var bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static byte ToByte(double component)
        {
            return (byte)Math.Round(component * 255);
        }
    }
}

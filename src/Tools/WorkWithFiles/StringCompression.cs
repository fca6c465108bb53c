/*
 * Compress turns text into GZip-compressed UTF-8 bytes and then into Base64, and Decompress
 * reverses those steps in the opposite order. Text survives the round trip unchanged.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Assets.Scripts.Tools.WorkWithFiles
{
    /// <summary>
    /// Lossless, text-safe compression: GZip of the UTF-8 bytes, written as Base64.
    /// </summary>
    public static class StringCompression
    {
        public static string Compress(string text)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    // The gzip stream must be disposed before the bytes are read; disposing writes
                    // the final block and footer.
                    gzip.Write(bytes, 0, bytes.Length);
                }
                // The gzip stream also closed this MemoryStream, but ToArray still works on a
                // closed MemoryStream.
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decompress(string text)
        {
            // Input that is not valid Base64 throws FormatException before any decompression
            // starts.
            using (var input = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }
    }
}

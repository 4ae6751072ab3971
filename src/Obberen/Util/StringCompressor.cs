/*
 * Packs text as base64 of a 4-byte uncompressed-length prefix followed by the GZip-compressed
 * UTF-8 bytes, and unpacks the same format; the profile export code is built with it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Obberen.Util {
    internal static class StringCompressor {

        public static string CompressString(string text) {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            var ms = new MemoryStream();
            // leaveOpen is true, so disposing the GZip stream flushes its final block while the
            // MemoryStream stays readable.
            using (var zip = new GZipStream(ms, CompressionMode.Compress, true)) {
                zip.Write(buffer, 0, buffer.Length);
            }

            ms.Position = 0;
            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            byte[] gzBuffer = new byte[compressed.Length + 4];
            System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            // The length is written in the machine's byte order; for "ab" the prefix holds 2, the
            // byte count of the UTF-8 text.
            System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
            return Convert.ToBase64String(gzBuffer);
        }

        public static string DecompressString(string compressedText) {
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (var ms = new MemoryStream()) {
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                ms.Position = 0;
                using (var zip = new GZipStream(ms, CompressionMode.Decompress)) {
                    int read = 0, n;
                    // Reads loop because one Read may return fewer bytes than requested; if the
                    // data ends early, the rest of the buffer stays zero.
                    while (read < buffer.Length && (n = zip.Read(buffer, read, buffer.Length - read)) > 0)
                        read += n;
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }
    }
}

/*
 * Gzip helpers for streams and strings. The stream pair rewinds both streams and copies through a
 * GZipStream. The string pair uses a small format: a 4-byte length of the UTF-8 input, then the
 * gzip bytes, all Base64-encoded. The rest client uses the string pair to pack request bodies and
 * unpack compressed string responses, so both ends must agree on this layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;

namespace DataSystemWebConnector.Helper
{
    public static class StreamCompression
    {
        public static void Compress(Stream uncompressedData, Stream compressedData)
        {
            // Both streams are rewound, so the whole input is compressed and the output is written
            // from the start of compressedData.
            uncompressedData.Seek(0, SeekOrigin.Begin);
            compressedData.Seek(0, SeekOrigin.Begin);
            // leaveOpen true keeps compressedData usable; disposing the GZipStream at the end of
            // the block flushes the gzip trailer into it.
            using (var compressionStream = new GZipStream(compressedData, CompressionMode.Compress, true))
            {
                uncompressedData.CopyTo(compressionStream);
            }
        }

        public static void Decompress(Stream compressedData, Stream uncompressedData)
        {
            uncompressedData.Seek(0, SeekOrigin.Begin);
            compressedData.Seek(0, SeekOrigin.Begin);
            // Without leaveOpen, disposing this GZipStream also disposes compressedData.
            using (var decompressionStream = new GZipStream(compressedData, CompressionMode.Decompress))
            {
                decompressionStream.CopyTo(uncompressedData);
            }
        }
    }

    public static class StringCompression
    {
        public static string Compress(string uncompressedData)
        {
            byte[] rawBytes = System.Text.Encoding.UTF8.GetBytes(uncompressedData);
            var outMemStream = new MemoryStream();
            using (var zipStream = new GZipStream(outMemStream, CompressionMode.Compress, true))
            {
                zipStream.Write(rawBytes, 0, rawBytes.Length);
            }
            // Disposing the gzip stream above flushed all compressed bytes, so they can now be
            // read back from the start.
            outMemStream.Position = 0;
            var compressedBytes = new byte[outMemStream.Length];
            outMemStream.Read(compressedBytes, 0, compressedBytes.Length);
            // Layout: bytes 0 to 3 hold the uncompressed byte count and the gzip data follows; for
            // "abc" the prefix is 3 in BitConverter's byte order.
            var gZipBuffer = new byte[compressedBytes.Length + 4];
            System.Buffer.BlockCopy(compressedBytes, 0, gZipBuffer, 4, compressedBytes.Length);
            System.Buffer.BlockCopy(BitConverter.GetBytes(rawBytes.Length), 0, gZipBuffer, 0, 4);
            return Convert.ToBase64String(gZipBuffer);
        }

        public static string Decompress(string compressedData)
        {
            byte[] gZipBuffer = Convert.FromBase64String(compressedData);
            using (var outMemStream = new MemoryStream())
            {
                // The first four bytes give the size of the result buffer; only the bytes after
                // them are gzip data.
                var dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                outMemStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);
                var rawBytes = new byte[dataLength];
                outMemStream.Position = 0;
                using (var zipStream = new GZipStream(outMemStream, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // Read can return fewer bytes than asked, so this loops until the buffer is
                    // full or the stream ends; bytes not reached stay zero.
                    while (offset < rawBytes.Length && (read = zipStream.Read(rawBytes, offset, rawBytes.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }
                return System.Text.Encoding.UTF8.GetString(rawBytes);
            }
        }
    }
}

/*
 * Implements ICompression with gzip for strings and streams, and zip archives for extraction.
 * GetSingleFileAsStream buffers its input so it can tell gzip from zip by the first bytes.
 * Compress(string) builds on CompressAsBytes, which builds on the stream Compress, and Decompress
 * mirrors that stream Compress. The stream methods seek both streams to their start and leave them
 * open for the caller.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Zalvaren.App.Core.Helper
{
    /// <summary>
    /// ICompression over System.IO.Compression. Streams and strings are gzip, strings as base64
    /// with the UTF-8 length in front, as the web connector's StringCompression writes them.
    /// </summary>
    public class Compression : ICompression
    {
        /// <summary>
        /// Takes a gzip stream or a zip archive with exactly one file; the output is rewound to its
        /// start. Returns false for anything else.
        /// </summary>
        public bool GetSingleFileAsStream(Stream zipStream, Stream outStream)
        {
            if (zipStream == null || outStream == null)
            {
                return false;
            }

            try
            {
                var buffer = new MemoryStream();
                // Copying into memory lets the first bytes be checked and the data be read again
                // from the start, even when the source cannot seek.
                zipStream.CopyTo(buffer);
                buffer.Position = 0;
                // At least three bytes are needed, and the first two must match the gzip header;
                // anything else is read as a zip archive.
                if (buffer.Length > 2 && buffer.GetBuffer()[0] == 0x1f && buffer.GetBuffer()[1] == 0x8b)
                {
                    using (var gzip = new GZipStream(buffer, CompressionMode.Decompress))
                    {
                        gzip.CopyTo(outStream);
                    }
                }
                else
                {
                    using (var archive = new ZipArchive(buffer, ZipArchiveMode.Read))
                    {
                        // Entries with an empty Name are directory entries, so folders do not
                        // count against the single-file rule.
                        var files = archive.Entries.Where(e => !string.IsNullOrEmpty(e.Name)).ToList();
                        if (files.Count != 1)
                        {
                            return false;
                        }

                        using (var entry = files[0].Open())
                        {
                            entry.CopyTo(outStream);
                        }
                    }
                }

                if (outStream.CanSeek)
                {
                    outStream.Position = 0;
                }

                return true;
            }
            catch (InvalidDataException)
            {
                // Corrupt gzip, or a stream that is not a zip archive, throws InvalidDataException
                // and gives false; other exceptions pass through.
                return false;
            }
        }

        public void Extract(Stream zipStream, string targetDirectory)
        {
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Read, true))
            {
                // Existing files in the target directory are overwritten, and zipStream stays open
                // for the caller.
                archive.ExtractToDirectory(targetDirectory, true);
            }
        }

        public string Compress(string uncompressedData)
        {
            var rawBytes = Encoding.UTF8.GetBytes(uncompressedData);
            var compressedBytes = CompressAsBytes(uncompressedData);
            var buffer = new byte[compressedBytes.Length + 4];
            // The four-byte prefix holds the UTF-8 byte count, not the character count: "é" is one
            // character but two bytes, so the prefix holds 2.
            Buffer.BlockCopy(BitConverter.GetBytes(rawBytes.Length), 0, buffer, 0, 4);
            Buffer.BlockCopy(compressedBytes, 0, buffer, 4, compressedBytes.Length);
            return Convert.ToBase64String(buffer);
        }

        public byte[] CompressAsBytes(string uncompressedData)
        {
            using (var uncompressed = new MemoryStream(Encoding.UTF8.GetBytes(uncompressedData)))
            using (var compressed = new MemoryStream())
            {
                Compress(uncompressed, compressed);
                // Compress has already disposed its GZipStream here, which writes the gzip
                // trailer, so the array holds the complete stream.
                return compressed.ToArray();
            }
        }

        public void Compress(Stream uncompressedData, Stream compressedData)
        {
            uncompressedData.Seek(0, SeekOrigin.Begin);
            compressedData.Seek(0, SeekOrigin.Begin);
            using (var gzip = new GZipStream(compressedData, CompressionMode.Compress, true))
            {
                uncompressedData.CopyTo(gzip);
            }
        }

        public void Decompress(Stream compressedData, Stream uncompressedData)
        {
            uncompressedData.Seek(0, SeekOrigin.Begin);
            compressedData.Seek(0, SeekOrigin.Begin);
            using (var gzip = new GZipStream(compressedData, CompressionMode.Decompress, true))
            {
                gzip.CopyTo(uncompressedData);
            }
        }
    }
}

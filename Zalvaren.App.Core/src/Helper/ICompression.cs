/*
 * Zip extraction to a directory or, for one file, to a stream, plus compression of text to a
 * string or to bytes and stream-to-stream compression in both directions.
 */
using System.IO;

namespace Zalvaren.App.Core.Helper
{
    public interface ICompression
    {
        bool GetSingleFileAsStream(Stream zipStream, Stream outStream);

        void Extract(Stream zipStream, string targetDirectory);

        string Compress(string uncompressedData);

        byte[] CompressAsBytes(string uncompressedData);

        void Compress(Stream uncompressedData, Stream compressedData);

        void Decompress(Stream compressedData, Stream uncompressedData);
    }
}

/*
 * Decompresses a GZip input stream into an output stream and reports success as a boolean.
 */
using System;
using System.IO;
using Ionic.Zlib;

namespace DtmXmlFiles
{
    public class Compression
    {
        public  static bool GetSingleFileAsStream(Stream zipStream, Stream outStream)
        {
           
             
            try
            {
                // Rewinding requires a seekable input and makes decompression start at its first
                // byte regardless of the caller's position.
                zipStream.Seek(0,SeekOrigin.Begin);
                using(var DelphiZlibGzStream = new GZipStream(zipStream, CompressionMode.Decompress))
                {
                    DelphiZlibGzStream.CopyTo(outStream);
                    // Rewound so the caller can read the result from its start.
                    outStream.Seek(0, SeekOrigin.Begin);
                }

            }
            catch (Exception exc)
            {
                var res= exc.Message;
                return false;
            }
            // Returns true only when decompression completes without throwing.
            return true;
        }
    }
}

/*
 * Turns a picture into base64 PNG text through three chained overloads: a path is opened as a
 * stream, the stream is decoded into an SKBitmap, and the bitmap is encoded at PNG quality 100. A
 * missing path, a null stream or a null bitmap gives an empty text at that step.
 */
using System;
using System.IO;
using SkiaSharp;

namespace Fdt1SpecificFunctions
{
    /// <summary>
    /// Turns pictures into the base64 PNG text a documentation carries in Picture.PictureAsBytes.
    /// A missing picture gives an empty text.
    /// </summary>
    public static class ImageConverter
    {
        public static string SerializePicture(Stream stream)
        {
            // The caller keeps ownership of the stream, since it is read but not disposed here;
            // the decoded bitmap is disposed once it has been encoded.
            if (stream == null)
                return string.Empty;
            using (SKBitmap bitmap = SKBitmap.Decode(stream))
            {
                return SerializePicture(bitmap);
            }
        }

        public static string SerializePicture(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return string.Empty;
            using (Stream stream = File.OpenRead(path))
            {
                return SerializePicture(stream);
            }
        }

        public static string SerializePicture(SKBitmap bitmap)
        {
            if (bitmap == null)
                return string.Empty;
            using (SKData data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
            {
                return data == null ? string.Empty : Convert.ToBase64String(data.ToArray());
            }
        }
    }
}

/*
 * Loads an image file with SkiaSharp and scales it down proportionally to fit within 720 by 540
 * pixels. It returns the result as a Base64 JPEG string encoded at quality 92.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    using System;

    using SkiaSharp;

    public static class Pictures
    {
        public static string GetPictureAsBytes(string pictureInfoFilePath)
        {
            string picture = string.Empty;

            using (SKCodec input = SKCodec.Create(pictureInfoFilePath))
            {
                using (SKBitmap skBitmap = SKBitmap.Decode(input))
                {
                    int height = skBitmap.Height;
                    int width = skBitmap.Width;
                    // div is height over width. The height cap runs first, and the width cap may
                    // then shrink the image again, with results truncated to int. For example,
                    // 1000 wide by 400 high gives div 0.4, passes the height cap, and ends at 720
                    // by 288.
                    float div = (float)height / width;
                    bool resize = false;
                    if (height > 540)
                    {
                        height = 540;
                        width = (int)(height / div);
                        resize = true;
                    }

                    if (width > 720)
                    {
                        width = 720;
                        height = (int)(width * div);
                        resize = true;
                    }

                    SKBitmap resizedBitmap;
                    if (resize)
                    {
                        // The image is only ever shrunk; one already within both limits is encoded
                        // at its original size.
                        resizedBitmap = skBitmap.Resize(new SKImageInfo(width, height), SKFilterQuality.High);
                    }
                    else
                    {
                        resizedBitmap = skBitmap;
                    }

                    using (SKImage SkImage = SKImage.FromBitmap(resizedBitmap))
                    {
                        using (SKData sKdata = SkImage.Encode(SKEncodedImageFormat.Jpeg, 92))
                        {
                            picture = System.Convert.ToBase64String(sKdata.ToArray());
                        }
                    }

                    resizedBitmap.Dispose();
                }
            }

            return picture;
        }
    }
}

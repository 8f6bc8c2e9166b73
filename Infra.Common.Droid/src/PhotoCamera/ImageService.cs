/*
 * Turns photo data into JPEG streams on Android. ResizeImage decodes, scales down, rotates by the
 * EXIF tag of the file at path and compresses at quality 85. HEIC2JPEGConverter decodes a file
 * directly at quality 95. Each result is a new MemoryStream rewound to its start.
 */
using System;
using System.IO;
using Android.Graphics;
using Android.Media;
using Infra.PhotoCamera.Services;

namespace Infra.PhotoCamera.Droid
{
    /// <summary>
    /// An upload-sized JPEG: turned upright from the photo's orientation tag, at most 1280 pixels on
    /// the long side. Null when the data is no image.
    /// </summary>
    public class ImageService : IImageService
    {
        public Stream ResizeImage(Stream imageData, string path)
        {
            // The input stream is disposed here on every path, including the null return.
            using (imageData)
            {
                var bitmap = BitmapFactory.DecodeStream(imageData);
                if (bitmap == null)
                    return null;
                // For 4000×3000 the scale is 0.32, giving 1280×960. For 800×600 it computes 1.6
                // and is capped at 1, so the bitmap is left as is.
                float scale = Math.Min(1f, 1280f / Math.Max(bitmap.Width, bitmap.Height));
                if (scale < 1f)
                    bitmap = Bitmap.CreateScaledBitmap(bitmap, (int)(bitmap.Width * scale), (int)(bitmap.Height * scale), true);
                int degrees = 0;
                // Without an existing file at path there is no orientation to read, so no rotation
                // is applied.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    var orientation = new ExifInterface(path).GetAttributeInt(ExifInterface.TagOrientation, 1);
                    // Only tags 6, 3 and 8 rotate. A missing tag reads as 1, and mirrored values
                    // leave the image unrotated.
                    degrees = orientation == 6 ? 90 : orientation == 3 ? 180 : orientation == 8 ? 270 : 0;
                }
                if (degrees != 0)
                {
                    var matrix = new Matrix();
                    matrix.PostRotate(degrees);
                    bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                }
                var output = new MemoryStream();
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 85, output);
                // Rewound so the caller reads from the first byte.
                output.Position = 0;
                return output;
            }
        }
    }

    /// <summary>
    /// A HEIC photo as JPEG data (Android decodes HEIC from version 9 on).
    /// </summary>
    public class HEIC2JPEGConverter : Infra.PhotoCamera.Services.IHEIC2JPEGConverter, Infra.Common.Services.IHEIC2JPEGConverter
    {
        public Stream getStream(string Path)
        {
            // Unlike ResizeImage, an undecodable file throws rather than returning null.
            var bitmap = BitmapFactory.DecodeFile(Path) ?? throw new NotSupportedException("HEIC images cannot be decoded on this device: " + Path);
            var output = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 95, output);
            output.Position = 0;
            return output;
        }
    }
}

/*
 * Image helpers for joining bitmaps, converting to grayscale and writing to disk. Combine and
 * ToGrayscale both dispose the bitmaps they receive, so callers must not use an input after
 * passing it in, and Save's grayscale option passes this on to its caller. Save validates the path
 * and bitmap, encodes with a quality parameter through the codec GetEncoder picks, and reports the
 * path, pixel size and an encoded byte count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Jalleren.Net.Capture
{
    public static class ImageUtils
    {
        /// <summary>
        /// The result is as wide as all inputs together and as tall as the tallest one, with black
        /// below shorter inputs. Example: 1920x1080 and 1280x1024 give 3200x1080, with the second
        /// drawn at x=1920 and 56 black rows beneath it.
        /// </summary>
        public static Bitmap Combine(ICollection<Bitmap> bitmaps)
        {
            if (bitmaps == null)
                throw new ArgumentNullException("bitmaps");

            Bitmap finalBmp = null;
            int width = 0, height = 0;

            foreach (var bmp in bitmaps)
            {
                width += bmp.Width;
                height = bmp.Height > height ? bmp.Height : height;
            }

            // An empty collection yields null instead of a bitmap.
            if (width == 0 || height == 0)
                return null;
            
            finalBmp = new Bitmap(width, height);
            
            using (var g = Graphics.FromImage(finalBmp))
            {
                g.Clear(Color.Black);

                int offset = 0;
                foreach (var bmp in bitmaps)
                {
                    g.DrawImage(bmp, new Rectangle(offset, 0, bmp.Width, bmp.Height));
                    offset += bmp.Width;
                }
            }

            foreach (var bmp in bitmaps)
                bmp.Dispose();

            return finalBmp;
        }

        public static Bitmap Combine(Bitmap[] bitmaps)
        {
            if (bitmaps == null)
                throw new ArgumentNullException("bitmaps");

            return Combine(bitmaps.ToList());
        }

        /// <summary>
        /// Checks run in this order: null path, missing directory, unwritable directory, then null
        /// bitmap. Format defaults to JPEG and quality to 100.
        /// </summary>
        public static ImageInfo Save(string filePath, Bitmap bitmap, ImageFormat format = null, long quality = 100L, bool grayScale = false)
        {
            if (filePath == null)
                throw new ArgumentNullException("filename");

            string directoryPath = Path.GetDirectoryName(filePath);

            if (!Directory.Exists(directoryPath))
                throw new DirectoryNotFoundException(directoryPath);

            if (!Jalleren.Net.Utilities.FileUtils.IsDirectoryWritable(directoryPath))
                throw new System.Security.SecurityException(filePath);

            if (bitmap == null)
                throw new ArgumentNullException("bitmap");

            format = format ?? ImageFormat.Jpeg;

            // ToGrayscale disposes the caller's bitmap, and the local variable now points to the
            // new copy, which is the one saved and measured.
            if (grayScale)
                bitmap = ToGrayscale(bitmap);

            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            // The path returned here, not the one passed in, is the one written to and reported in
            // the result.
            filePath = Jalleren.Net.Utilities.FileUtils.GetAvailableFilePath(filePath);
            bitmap.Save(filePath, GetEncoder(format), parameters);

            // ByteSize comes from a separate in-memory encoding with the format's default
            // settings, not from the written file, so it can differ from the file's length.
            long byteSize = 0;
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, format);
                byteSize = ms.Length;
            }

            return new ImageInfo
            {
                Path = filePath,
                Directory = Path.GetDirectoryName(filePath),
                FileName = Path.GetFileName(filePath),
                Size = bitmap.Size,
                ByteSize = byteSize,
                Format = format.ToString()
            };
        }

        /// <summary>
        /// Searches the installed decoders for one whose FormatID matches the format's Guid, and
        /// returns null when none matches.
        /// </summary>
        public static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            if (format == null)
                throw new ArgumentNullException("format");

            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (var codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                    return codec;
            }

            return null;
        }

        /// <summary>
        /// Each output channel is 0.3 R + 0.59 G + 0.11 B, and alpha passes through unchanged. For
        /// example, pure red (255,0,0) becomes about (76,76,76). The input bitmap is disposed after
        /// drawing.
        /// </summary>
        public static Bitmap ToGrayscale(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new ArgumentNullException("bitmap");

            Bitmap newBitmap = new Bitmap(bitmap.Width, bitmap.Height);
            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                //the grayscale ColorMatrix
                ColorMatrix colorMatrix = new ColorMatrix(
               new float[][]
               {
                    new float[] {.3f, .3f, .3f, 0, 0},
                    new float[] {.59f, .59f, .59f, 0, 0},
                    new float[] {.11f, .11f, .11f, 0, 0},
                    new float[] {0, 0, 0, 1, 0},
                    new float[] {0, 0, 0, 0, 1}
               });

                //create some image attributes
                ImageAttributes attributes = new ImageAttributes();

                //set the color matrix attribute
                attributes.SetColorMatrix(colorMatrix);

                //draw the original image on the new image
                //using the grayscale color matrix
                g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                            0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);

                bitmap.Dispose();
            }
            return newBitmap;
        }
    }
}

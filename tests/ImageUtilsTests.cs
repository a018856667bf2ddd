/*
 * Runs ImageUtils on bitmaps filled with one colour and checks combining side by side, greyscale
 * conversion, saving with free-name selection, and argument checks. Each test gets its own
 * temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using Jalleren.Net.Capture;
using Xunit;

namespace Jalleren.Net.Tests
{
    public class ImageUtilsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so the constructor and Dispose create and remove a
        /// fresh folder around each one.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ImageUtilsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        static Bitmap Filled(int width, int height, Color color)
        {
            var bitmap = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }

        [Fact]
        public void CombinePutsImagesSideBySideOnBlack()
        {
            // 10x20 beside 30x10 gives 40x20. Point 5,15 lies in the red image and 39,0 in the
            // blue one. Point 15,15 lies below the 10-high blue image, so it is black.
            using (var combined = ImageUtils.Combine(new List<Bitmap> { Filled(10, 20, Color.Red), Filled(30, 10, Color.Blue) }))
            {
                Assert.Equal(new Size(40, 20), combined.Size);
                Assert.Equal(Color.Red.ToArgb(), combined.GetPixel(5, 15).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), combined.GetPixel(39, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), combined.GetPixel(15, 15).ToArgb());
            }
            using (var combined = ImageUtils.Combine(new[] { Filled(5, 5, Color.Red), Filled(5, 5, Color.Blue) }))
                Assert.Equal(new Size(10, 5), combined.Size);

            // An empty array gives null rather than an empty bitmap.
            Assert.Null(ImageUtils.Combine(new Bitmap[0]));
            Assert.Throws<ArgumentNullException>(() => ImageUtils.Combine((List<Bitmap>)null));
            Assert.Throws<ArgumentNullException>(() => ImageUtils.Combine((Bitmap[])null));
        }

        [Fact]
        public void ToGrayscaleWeighsTheChannels()
        {
            using (var grey = ImageUtils.ToGrayscale(Filled(4, 4, Color.Red)))
            {
                Color pixel = grey.GetPixel(2, 2);
                // Red weighted by about 0.3 of 255 gives 76 or 77, allowing for rounding.
                Assert.InRange(pixel.R, 76, 77);
                Assert.Equal(pixel.R, pixel.G);
                Assert.Equal(pixel.R, pixel.B);
            }
            Assert.Throws<ArgumentNullException>(() => ImageUtils.ToGrayscale(null));
        }

        [Fact]
        public void SaveWritesTheNextFreeNameAndTellsIt()
        {
            string path = Path.Combine(folder, "shot.png");

            ImageInfo first = ImageUtils.Save(path, Filled(8, 6, Color.Red), ImageFormat.Png);
            // The second save to the same path must not overwrite the first. It lands on "shot
            // (1).png" and is converted to grey.
            ImageInfo second = ImageUtils.Save(path, Filled(8, 6, Color.Red), ImageFormat.Png, grayScale: true);

            Assert.Equal(path, first.Path);
            Assert.Equal(Path.Combine(folder, "shot (1).png"), second.Path);
            Assert.Equal(folder, second.Directory);
            Assert.Equal("shot (1).png", second.FileName);
            Assert.Equal(new Size(8, 6), second.Size);
            // The format is reported by its name, "Png".
            Assert.Equal("Png", second.Format);
            Assert.True(second.ByteSize > 0);
            using (var written = new Bitmap(first.Path))
                Assert.Equal(Color.Red.ToArgb(), written.GetPixel(0, 0).ToArgb());
            using (var written = new Bitmap(second.Path))
            {
                Color pixel = written.GetPixel(0, 0);
                Assert.Equal(pixel.R, pixel.G);
                Assert.Equal(pixel.R, pixel.B);
            }
        }

        [Fact]
        public void SaveRefusesWhatItCannotWrite()
        {
            Assert.Throws<ArgumentNullException>(() => ImageUtils.Save(null, Filled(1, 1, Color.Red)));
            // A missing subfolder is not created, so the save fails.
            Assert.Throws<DirectoryNotFoundException>(() => ImageUtils.Save(Path.Combine(folder, "missing", "a.jpg"), Filled(1, 1, Color.Red)));
            // sysfs lets no file be made, even by root
            Assert.Throws<SecurityException>(() => ImageUtils.Save("/sys/a.jpg", Filled(1, 1, Color.Red)));
            Assert.Throws<ArgumentNullException>(() => ImageUtils.Save(Path.Combine(folder, "a.jpg"), null));
            // None of the refused saves may leave a file behind.
            Assert.Empty(Directory.GetFiles(folder));
        }
    }
}

/*
 * Produces bitmaps of windows, screen regions, single displays or all monitors. Most paths end in
 * CaptureArea(Rectangle), which copies pixels straight from the screen, so anything that overlaps
 * the region is captured too. CaptureWindow instead asks the window to draw itself through
 * PrintWindow. Window bounds come from GetWindowRect in screen coordinates. Several displays can
 * be joined side by side through ImageUtils.Combine or captured as one rectangle spanning the
 * whole desktop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Jalleren.Net.Capture
{
    public static class Capturer
    {
        /// <summary>
        /// The bitmap takes the window's outer size from GetWindowRect, and the window draws itself
        /// into the bitmap's device context. That context is released before the Graphics is
        /// disposed, and only then is the bitmap returned.
        /// </summary>
        public static Bitmap CaptureWindow(IntPtr hWnd)
        {
            NativeMethods.GetWindowRect(hWnd, out RECT rect);
            Bitmap wBitmap = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppArgb);
            using (Graphics gfxBmp = Graphics.FromImage(wBitmap))
            {
                IntPtr hdcBitmap = gfxBmp.GetHdc();

                NativeMethods.PrintWindow(hWnd, hdcBitmap, 0);

                gfxBmp.ReleaseHdc(hdcBitmap);
            }

            return wBitmap;
        }

        public static Bitmap CaptureArea(Rectangle rectangle)
        {
            Bitmap bitmap = new Bitmap(rectangle.Width, rectangle.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(new Point(rectangle.Left, rectangle.Top), Point.Empty, rectangle.Size);
            }
            return bitmap;
        }

        /// <summary>
        /// Unlike CaptureWindow, this copies whatever is on screen at the window's position,
        /// including anything that covers it.
        /// </summary>
        public static Bitmap CaptureArea(IntPtr hWnd)
        {
            NativeMethods.GetWindowRect(hWnd, out RECT rect);
            return CaptureArea(new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height));
        }

        public static Bitmap CaptureScreen(Display display, bool workingArea = false)
        {
            if (display == null)
                throw new ArgumentNullException("screen");

            return CaptureArea(workingArea ? display.WorkingArea : display.Bounds);
        }

        public static Bitmap CaptureScreen(bool workingArea = false)
        {
            return CaptureScreen(Display.Primary, workingArea);
        }

        /// <summary>
        /// Each display is captured on its own and the results are laid out left to right. Combine
        /// disposes the per-display bitmaps and returns null for an empty collection.
        /// </summary>
        public static Bitmap CaptureScreens(ICollection<Display> displays, bool workingArea = false)
        {
            if (displays == null)
                throw new ArgumentNullException("screens");

            var bitmaps = new List<Bitmap>();
            foreach (var display in displays)
                bitmaps.Add(CaptureScreen(display, workingArea));

            return ImageUtils.Combine(bitmaps);
        }

        /// <summary>
        /// Left and top start at 0 and only drop for screens left of or above the origin. Width and
        /// height first hold the furthest right and bottom edges. Example: 1920x1080 at (0,0) plus
        /// 1280x1024 at (-1280,0) gives left -1280, top 0, right 1920 and bottom 1080, so the
        /// capture is (-1280,0,3200,1080).
        /// </summary>
        public static Bitmap CaptureAllScreens(bool workingArea = false)
        {
            int left = 0, top = 0, width = 0, height = 0;
            foreach (var screen in Screen.AllScreens)
            {
                Rectangle bounds = workingArea ? screen.WorkingArea : screen.Bounds;

                if (left > bounds.X)
                    left = bounds.X;

                if (top > bounds.Y)
                    top = bounds.Y;

                if (width < bounds.X + bounds.Width)
                    width = bounds.X + bounds.Width;

                if (height < bounds.Y + bounds.Height)
                    height = bounds.Y + bounds.Height;
            }

            return CaptureArea(new Rectangle(left, top, width - left, height - top));
        }

        public static Bitmap CaptureForegroundWindow()
        {
            return CaptureArea(NativeMethods.GetForegroundWindow());
        }
    }
}

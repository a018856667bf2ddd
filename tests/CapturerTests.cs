/*
 * Shows a borderless form of a known colour, captures parts of the desktop over it, and checks
 * bitmap sizes and pixel colours. Each capture overload is exercised this way, together with
 * Display listing and equality.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Jalleren.Net.Capture;
using Xunit;

namespace Jalleren.Net.Tests
{
    public class CapturerTests
    {
        /// <summary>
        /// The form covers screen x 100 to 399 and y 120 to 319.
        /// </summary>
        static readonly Rectangle FormBounds = new Rectangle(100, 120, 300, 200);

        static void AssertColour(Bitmap bitmap, int x, int y)
        {
            Assert.Equal(Desktop.Colour.ToArgb(), bitmap.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void CaptureAreaTakesTheScreenUnderTheRectangle()
        {
            // The area starts at 110,130, inside the form, so its last pixel 19,9 (screen 129,139)
            // must show the form colour.
            using (Desktop.ShowForm(FormBounds))
            using (var bitmap = Capturer.CaptureArea(new Rectangle(110, 130, 20, 10)))
            {
                Assert.Equal(new Size(20, 10), bitmap.Size);
                AssertColour(bitmap, 19, 9);
            }
        }

        [Fact]
        public void CaptureScreenTakesOneDisplayWholeOrItsWorkingArea()
        {
            using (Desktop.ShowForm(FormBounds))
            {
                using (var bitmap = Capturer.CaptureScreen())
                {
                    Assert.Equal(Display.Primary.Bounds.Size, bitmap.Size);
                    // With the primary display at the desktop origin, point 150,150 falls inside
                    // the form.
                    AssertColour(bitmap, 150, 150);
                }
                // Passing true trims the capture to the working area rather than the full bounds.
                using (var bitmap = Capturer.CaptureScreen(Display.Primary, true))
                    Assert.Equal(Display.Primary.WorkingArea.Size, bitmap.Size);
            }
            Assert.Throws<ArgumentNullException>(() => Capturer.CaptureScreen(null));
            Assert.Throws<ArgumentNullException>(() => Capturer.CaptureScreens(null));
        }

        [Fact]
        public void CaptureScreensPutsDisplaysSideBySide()
        {
            var onForm = new Display { DeviceName = "left", Bounds = new Rectangle(100, 120, 40, 20) };
            var beside = new Display { DeviceName = "right", Bounds = new Rectangle(500, 500, 10, 30) };

            using (Desktop.ShowForm(FormBounds))
            using (var bitmap = Capturer.CaptureScreens(new[] { onForm, beside }))
            {
                // Width adds up (40 + 10), and height is the taller display (30).
                Assert.Equal(new Size(50, 30), bitmap.Size);
                AssertColour(bitmap, 39, 19);
                // Row 25 lies below the 20-high first display, so it is the black fill.
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(39, 25).ToArgb());
            }
        }

        [Fact]
        public void CaptureAllScreensTakesTheWholeDesktop()
        {
            // The expected size is the union of every screen's bounds.
            Rectangle desktop = Screen.AllScreens.Aggregate(Rectangle.Empty, (all, screen) => Rectangle.Union(all, screen.Bounds));

            using (Desktop.ShowForm(FormBounds))
            using (var bitmap = Capturer.CaptureAllScreens())
            {
                Assert.Equal(desktop.Size, bitmap.Size);
                // Screen point 399,319 is the form's bottom-right pixel.
                AssertColour(bitmap, 399, 319);
            }
        }

        [Fact]
        public void CaptureWindowAndItsAreaTakeTheWindow()
        {
            using (var form = Desktop.ShowForm(FormBounds))
            {
                using (var bitmap = Capturer.CaptureWindow(form.Handle))
                {
                    // A 300x200 capture with the colour in both corners shows the borderless
                    // window is taken without extra frame.
                    Assert.Equal(FormBounds.Size, bitmap.Size);
                    AssertColour(bitmap, 0, 0);
                    AssertColour(bitmap, 299, 199);
                }
                using (var bitmap = Capturer.CaptureArea(form.Handle))
                {
                    Assert.Equal(FormBounds.Size, bitmap.Size);
                    AssertColour(bitmap, 150, 100);
                }
            }
        }

        [Fact]
        public void CaptureForegroundWindowTakesTheActiveWindow()
        {
            using (var form = Desktop.ShowForm(new Rectangle(200, 200, 120, 80)))
            {
                form.Activate();
                // Activation arrives through window messages, so messages are pumped until the
                // form reports itself active.
                Desktop.Pump(() => Form.ActiveForm == form);

                using (var bitmap = Capturer.CaptureForegroundWindow())
                {
                    Assert.Equal(new Size(120, 80), bitmap.Size);
                    AssertColour(bitmap, 60, 40);
                }
            }
        }

        [Fact]
        public void DisplaysListTheScreensAndCompareByDeviceName()
        {
            Display primary = Display.Primary;

            Assert.True(primary.IsPrimary);
            Assert.Equal(Screen.PrimaryScreen.Bounds, primary.Bounds);
            Assert.Equal(Screen.AllScreens.Length, Display.AllDisplays.Count);
            Assert.Contains(primary, Display.AllDisplays);
            // Only DeviceName is set on the new Display, so equality rests on the device name
            // alone.
            Assert.True(primary.Equals(new Display { DeviceName = primary.DeviceName }));
            Assert.False(primary.Equals(new Display { DeviceName = primary.DeviceName + "2" }));
            Assert.False(primary.Equals(null));
        }
    }
}

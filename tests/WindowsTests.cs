/*
 * Drives the snipping overlay and the screen selector with real input and X tools. xdotool plays
 * mouse and key events once the overlay is active, and xwininfo reports where the selector window
 * really sits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Jalleren.Net.Capture;
using Xunit;

namespace Jalleren.Net.Tests
{
    public class WindowsTests
    {
        // Snips while xdotool, started once the overlay is up, plays the user to its end; shown is the overlay's picture at 10,10
        static Rectangle SnipWith(Func<Rectangle> snip, string xdotool, out Color shown)
        {
            Color corner = Color.Empty;
            Process player = null;
            // The timer ticks on the UI thread while snip() runs, polling every 100 ms until the
            // overlay is the active form.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    var overlay = Form.ActiveForm as Overlay;
                    if (overlay != null)
                    {
                        // Stopping on the first hit starts xdotool only once.
                        timer.Stop();
                        corner = ((Bitmap)overlay.BackgroundImage).GetPixel(10, 10);
                        player = Process.Start("xdotool", xdotool);
                    }
                };
                timer.Start();
                Rectangle snipped = snip();
                player.WaitForExit();
                shown = corner;
                return snipped;
            }
        }

        [Fact]
        public void SnipGivesTheDraggedRectangleAndEscapeNone()
        {
            // The drag ends up-left of where it began, at 100,120, and the result is still 200x100
            // from that corner.
            Assert.Equal(new Rectangle(100, 120, 200, 100), SnipWith(Overlay.Snip, "mousemove 300 220 mousedown 1 mousemove 200 150 mousemove 100 120 mouseup 1", out _));
            Assert.Equal(Rectangle.Empty, SnipWith(Overlay.Snip, "key Escape", out _));
            Assert.Throws<ArgumentNullException>(() => Overlay.Snip(null));

            // On the last screen (the second one in CI) the overlay lies over that screen, shows it and gives desktop coordinates
            Screen last = Screen.AllScreens.Last();
            Point at = last.Bounds.Location;
            using (Desktop.ShowForm(new Rectangle(at, new Size(200, 100))))
            {
                Rectangle snipped = SnipWith(() => Overlay.Snip(last), $"mousemove {at.X + 20} {at.Y + 30} mousedown 1 mousemove {at.X + 60} {at.Y + 70} mouseup 1 sleep 1 key Escape", out Color shown);
                // The drag runs from screen offset 20,30 to 60,70, giving a 40x40 rectangle placed
                // in desktop coordinates.
                Assert.Equal(new Rectangle(at.X + 20, at.Y + 30, 40, 40), snipped);
                // The form sits at the screen's origin, so the overlay's picture at 10,10 shows
                // the form colour.
                Assert.Equal(Desktop.Colour.ToArgb(), shown.ToArgb());
            }
        }

        static ScreenSelector[] Selectors()
        {
            return Application.OpenForms.OfType<ScreenSelector>().ToArray();
        }

        static string WindowInfo(IntPtr handle)
        {
            var xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-id " + handle) { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading to the end waits for xwininfo's full report.
            return xwininfo.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void ScreenSelectorLiesOverTheDisplayUntilHidden()
        {
            var display = new Display { DeviceName = "made up", Bounds = new Rectangle(200, 100, 400, 300) };

            try
            {
                ScreenSelector.Show(display);
                // Waits until exactly one selector exists with the display's bounds.
                Desktop.Pump(() => Selectors().Length == 1 && Selectors()[0].Bounds == display.Bounds);
                ScreenSelector shown = Selectors().Single();
                Assert.Equal(display.Bounds, shown.Bounds);
                string window = WindowInfo(shown.Handle);
                // X's own view must match: position, width, and a window that is mapped and
                // viewable.
                Assert.Contains("Absolute upper-left X:  200", window);
                Assert.Contains("Absolute upper-left Y:  100", window);
                Assert.Contains("Width: 400", window);
                Assert.Contains("Map State: IsViewable", window);

                ScreenSelector.Hide();
                Desktop.Pump(() => Selectors().Length == 0);
                Assert.Empty(Selectors());

                ScreenSelector.Show(display);
                Desktop.Pump(() => Selectors().Length == 1);
                // Showing again after Hide yields a new form, not the old one.
                Assert.NotSame(shown, Selectors().Single());
            }
            finally
            {
                // Always hides, so no selector stays open into later tests.
                ScreenSelector.Hide();
            }
        }
    }
}

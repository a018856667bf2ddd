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
        // Snips while xdotool, started once the overlay is up, plays the user
        static Rectangle SnipWith(string xdotool)
        {
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    if (Form.ActiveForm is Overlay)
                    {
                        timer.Stop();
                        Process.Start("xdotool", xdotool);
                    }
                };
                timer.Start();
                return Overlay.Snip();
            }
        }

        [Fact]
        public void SnipGivesTheDraggedRectangleAndEscapeNone()
        {
            Assert.Equal(new Rectangle(100, 120, 200, 100), SnipWith("mousemove 300 220 mousedown 1 mousemove 200 150 mousemove 100 120 mouseup 1"));
            Assert.Equal(Rectangle.Empty, SnipWith("key Escape"));
            Assert.Throws<ArgumentNullException>(() => Overlay.Snip(null));
        }

        static ScreenSelector[] Selectors()
        {
            return Application.OpenForms.OfType<ScreenSelector>().ToArray();
        }

        static string WindowInfo(IntPtr handle)
        {
            var xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-id " + handle) { UseShellExecute = false, RedirectStandardOutput = true });
            return xwininfo.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void ScreenSelectorLiesOverTheDisplayUntilHidden()
        {
            var display = new Display { DeviceName = "made up", Bounds = new Rectangle(200, 100, 400, 300) };

            try
            {
                ScreenSelector.Show(display);
                Desktop.Pump(() => Selectors().Length == 1 && Selectors()[0].Bounds == display.Bounds);
                ScreenSelector shown = Selectors().Single();
                Assert.Equal(display.Bounds, shown.Bounds);
                string window = WindowInfo(shown.Handle);
                Assert.Contains("Absolute upper-left X:  200", window);
                Assert.Contains("Absolute upper-left Y:  100", window);
                Assert.Contains("Width: 400", window);
                Assert.Contains("Map State: IsViewable", window);

                ScreenSelector.Hide();
                Desktop.Pump(() => Selectors().Length == 0);
                Assert.Empty(Selectors());

                ScreenSelector.Show(display);
                Desktop.Pump(() => Selectors().Length == 1);
                Assert.NotSame(shown, Selectors().Single());
            }
            finally
            {
                ScreenSelector.Hide();
            }
        }
    }
}

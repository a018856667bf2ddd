using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// One screen for all: the tests that show windows must not run side by side
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalleren.Net.Tests
{
    static class Desktop
    {
        public static readonly Color Colour = Color.FromArgb(200, 30, 60);

        // A borderless form of a known colour at a known place on the X screen
        public static Form ShowForm(Rectangle bounds)
        {
            var form = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                BackColor = Colour,
                StartPosition = FormStartPosition.Manual,
                Bounds = bounds
            };
            form.Show();
            // Pumping 500 ms gives the window time to map and paint, since the condition is always
            // false and the full time elapses.
            Pump(() => false, 500);
            return form;
        }

        public static void Pump(Func<bool> done, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            // On timeout Pump returns without failing, so callers assert afterwards.
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                // DoEvents processes pending messages, and the sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}

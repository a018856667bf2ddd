/*
 * Reads a destination folder from the first argument and checks it through a model that queues
 * error messages per property. A missing or nonexistent folder prints each queued error to
 * standard error and exits with 1. An empty snip exits with 0 and writes nothing. Otherwise the
 * captured region is saved as PNG under the folder, and the file's path, size and bytes are
 * printed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Jalleren.Net.Capture;

namespace Jalleren.Net.Examples
{
    // Snips a region of the screen by hand and saves it into a folder as PNG: SnipToFolder.exe FOLDER
    class Program
    {
        class Destination : ModelBase.ModelBase
        {
            String folder;

            public String Folder
            {
                get { return folder; }
                set
                {
                    folder = value;
                    // Drops messages left from an earlier value, so only this value's check is
                    // reported.
                    DequeueError("Folder");
                    if (String.IsNullOrEmpty(value))
                        EnqueueError("Folder", "no folder given");
                    else if (!Directory.Exists(value))
                        EnqueueError("Folder", value + " does not exist");
                    NotifyPropertyChanged();
                }
            }
        }

        [STAThread]
        static int Main(string[] args)
        {
            // The initializer runs the setter even for null, which queues "no folder given".
            var destination = new Destination { Folder = args.Length > 0 ? args[0] : null };
            if (destination.HasError)
            {
                foreach (var error in destination.Errors)
                    Console.Error.WriteLine("{0}: {1}", error.Key, String.Join("; ", error.Value));
                return 1;
            }

            Rectangle region = Overlay.Snip();
            if (region.IsEmpty)
            {
                Console.WriteLine("Nothing was snipped.");
                return 0;
            }

            // The printed path is info.Path, since the tests expect Save to move to a free name
            // when snip.png exists.
            ImageInfo info = ImageUtils.Save(Path.Combine(destination.Folder, "snip.png"), Capturer.CaptureArea(region), ImageFormat.Png);
            Console.WriteLine("Saved {0}: {1}x{2}, {3} bytes", info.Path, info.Size.Width, info.Size.Height, info.ByteSize);
            return 0;
        }
    }
}

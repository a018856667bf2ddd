/*
 * Describes a written image: full path, folder, file name, pixel size, bytes on disk and format
 * name.
 */
using System.Drawing;

namespace Jalleren.Net.Capture
{
    public class ImageInfo
    {
        public string Path { get; set; }

        public string Directory { get; set; }

        public string FileName { get; set; }

        public Size Size { get; set; }

        public long ByteSize { get; set; }

        public string Format { get; set; }
    }
}

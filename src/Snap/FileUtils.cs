/*
 * Holds two file-system helpers: one probes whether a folder accepts new files, the other finds an
 * unused file name next to a given path.
 */
using System;
using System.IO;

namespace Jalleren.Net.Utilities
{
    public static class FileUtils
    {
        public static bool IsDirectoryWritable(string path)
        {
            try
            {
                // A random name avoids clashing with real files, and DeleteOnClose removes the
                // probe file once the using block closes it.
                using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static string GetAvailableFilePath(string path)
        {
            string directory = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);

            string availablePath = path;
            // Each try rebuilds the name from the original, e.g. shot.png, then "shot (1).png",
            // then "shot (2).png".
            for (int i = 1; File.Exists(availablePath); i++)
                availablePath = Path.Combine(directory, string.Format("{0} ({1}){2}", name, i, extension));

            return availablePath;
        }
    }
}

/*
 * Win32 user32 imports used by the capture and overlay code, plus a RECT struct laid out in the
 * Win32 order Left, Top, Right, Bottom so GetWindowRect can fill it directly.
 */
namespace Jalleren.Net.Capture
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    internal sealed class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        internal static extern bool PrintWindow(IntPtr hWnd, IntPtr hdcBlt, int nFlags);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SWP uFlags);
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// Right and Bottom are exclusive edges, so a RECT running from 100 to 900 horizontally is
        /// 800 pixels wide.
        /// </summary>
        public int Width
        {
            get { return Right - Left; }
        }

        public int Height
        {
            get { return Bottom - Top; }
        }
    }
}

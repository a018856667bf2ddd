/*
 * Values passed to SetWindowPos: Hwnd entries are cast to handles for z-order placement, and SWP
 * entries are OR-ed together as flags.
 */
namespace Jalleren.Net.Capture
{
    public enum Hwnd
    {
        NOTOPMOST = -2,
        BROADCAST = 0xffff,
        TOPMOST = -1,
        TOP = 0,
        BOTTOM = 1
    }

    public enum SWP : uint
    {
        NOACTIVATE = 0x0010,
        SHOWWINDOW = 0x0040,
        NOOWNERZORDER = 0x0200
    }
}

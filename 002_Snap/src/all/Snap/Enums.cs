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
}

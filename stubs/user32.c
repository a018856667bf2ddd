/* Stand-in for user32.dll under Mono on X11 (built as libuser32.so): the four calls that Jalleren.Net.Capture makes,
   on the X11 window ids that Mono gives as Control.Handle. Not the Windows desktop: just enough of it for the code to run. */
#include <stdint.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

typedef struct { int Left, Top, Right, Bottom; } RECT;

#define SWP_SHOWWINDOW 0x0040

/* libgdiplus, under Mono's System.Drawing: a device context from Graphics.GetHdc is one of its graphics */
#define PixelFormat32bppARGB 0x26200A
int GdipCreateFromHDC(void *hdc, void **graphics);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
int GdipDrawImageI(void *graphics, void *image, int x, int y);
int GdipDisposeImage(void *image);
int GdipDeleteGraphics(void *graphics);

static Display *display;
static XErrorHandler previous;

static int ignore_error(Display *d, XErrorEvent *e)
{
    return 0;
}

/* An X error in a call (a window that is gone, say) makes the call fail instead of ending the process */
static Display *begin(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    if (display)
        previous = XSetErrorHandler(ignore_error);
    return display;
}

static void end(void)
{
    XSync(display, False);
    XSetErrorHandler(previous);
}

/* The parent of w, None for a child of the root */
static Window parent_of(Window w)
{
    Window root, parent = None, *children = NULL;
    unsigned int count;

    if (XQueryTree(display, w, &root, &parent, &children, &count) && children)
        XFree(children);
    return parent == root ? None : parent;
}

/* Whether the window manager has taken w in */
static int managed(Window w)
{
    Atom type = None;
    int format;
    unsigned long items, left;
    unsigned char *data = NULL;

    XGetWindowProperty(display, w, XInternAtom(display, "WM_STATE", False), 0, 0, False, AnyPropertyType,
        &type, &format, &items, &left, &data);
    if (data)
        XFree(data);
    return type != None;
}

/* The window that holds w just below the root (under a window manager, its frame); with client set, the first
   one on the way that the window manager has taken in, as a move must go through the window manager */
static Window holder(Window w, int client)
{
    for (Window parent; !(client && managed(w)) && (parent = parent_of(w)) != None; w = parent)
        ;
    return w;
}

int GetWindowRect(Window hWnd, RECT *rect)
{
    XWindowAttributes a;
    int ok = begin() && XGetWindowAttributes(display, holder(hWnd, 0), &a);

    if (ok)
    {
        rect->Left = a.x;
        rect->Top = a.y;
        rect->Right = a.x + a.width + 2 * a.border_width;
        rect->Bottom = a.y + a.height + 2 * a.border_width;
    }
    if (display)
        end();
    return ok;
}

int PrintWindow(Window hWnd, void *hdc, int flags)
{
    XWindowAttributes a;
    XImage *image = NULL;
    void *graphics = NULL, *bitmap = NULL;
    int ok;

    if (!begin())
        return 0;
    Window top = holder(hWnd, 0);
    if (XGetWindowAttributes(display, top, &a))
        image = XGetImage(display, top, 0, 0, a.width, a.height, AllPlanes, ZPixmap);
    end();
    if (!image)
        return 0;

    /* a 24-bit window gives 32-bit pixels whose alpha byte is 0: make them opaque */
    ok = image->bits_per_pixel == 32;
    for (long i = 0; ok && i < (long)image->bytes_per_line / 4 * image->height; i++)
        ((uint32_t *)image->data)[i] |= 0xff000000;

    ok = ok && GdipCreateFromHDC(hdc, &graphics) == 0
        && GdipCreateBitmapFromScan0(image->width, image->height, image->bytes_per_line, PixelFormat32bppARGB,
            (unsigned char *)image->data, &bitmap) == 0
        && GdipDrawImageI(graphics, bitmap, 0, 0) == 0;
    if (bitmap)
        GdipDisposeImage(bitmap);
    if (graphics)
        GdipDeleteGraphics(graphics);
    XDestroyImage(image);
    return ok;
}

Window GetForegroundWindow(void)
{
    Window focus = None;
    int revert;

    if (!begin())
        return 0;
    XGetInputFocus(display, &focus, &revert);
    focus = focus == None || focus == PointerRoot ? 0 : holder(focus, 0);
    end();
    return focus;
}

int SetWindowPos(Window hWnd, Window after, int x, int y, int cx, int cy, unsigned int flags)
{
    if (!begin())
        return 0;
    Window top = holder(hWnd, 1);
    XMoveResizeWindow(display, top, x, y, cx, cy);
    if (hWnd != top)
        XResizeWindow(display, hWnd, cx, cy);
    if (flags & SWP_SHOWWINDOW)
    {
        for (Window w = hWnd; w != None; w = w == top ? None : parent_of(w))
            XMapWindow(display, w);
        /* once more, so that the window manager that takes the window in tells it its place on the root */
        XMoveResizeWindow(display, top, x, y, cx, cy);
    }
    end();
    return 1;
}

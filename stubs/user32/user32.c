/* Stand-in for the Windows window manager's user32.dll, for Mono on Linux: only SetParent, the one
 * call the camera-check SDK makes. Under Mono's X11 driver a control's handle is its X client
 * window and a form's outer window is that window's parent, so the outer window is re-parented
 * with Xlib into the new parent, at (0,0) of its client area. A NULL new parent is the desktop:
 * the window becomes top-level where it stands. Answers with the previous parent, NULL for the
 * desktop, and with NULL for a handle that is no window. */
#include <X11/Xlib.h>

static Display *display;
static XErrorHandler previous;

/* Errors on this call's own display are the answer to a handle that is no window: ignored. */
static int IgnoreError(Display *d, XErrorEvent *e)
{
    return d == display ? 0 : previous(d, e);
}

void *SetParent(void *hWndChild, void *hWndNewParent)
{
    Window root = 0, outer, oldParent = 0, unused, *children;
    unsigned int count;
    int x = 0, y = 0;

    display = XOpenDisplay(NULL);
    if (display == NULL)
        return NULL;
    previous = XSetErrorHandler(IgnoreError);
    if (XQueryTree(display, (Window)hWndChild, &root, &outer, &children, &count))
    {
        XFree(children);
        if (XQueryTree(display, outer, &root, &oldParent, &children, &count))
        {
            XFree(children);
            if (hWndNewParent == NULL)
                XTranslateCoordinates(display, outer, root, 0, 0, &x, &y, &unused);
            XReparentWindow(display, outer, hWndNewParent ? (Window)hWndNewParent : root, x, y);
        }
    }
    XSync(display, False);
    XSetErrorHandler(previous);
    XCloseDisplay(display);
    return oldParent == root ? NULL : (void *)oldParent;
}

/* Stand-in for the Windows window manager's user32.dll, for Mono on Linux: only SetParent, the one
 * call the camera-check SDK makes. There is no native window tree to re-parent here, so the child
 * form stays a top-level window of its own; the call answers with the previous parent, none. */
#include <stddef.h>

void *SetParent(void *hWndChild, void *hWndNewParent)
{
    (void)hWndChild;
    (void)hWndNewParent;
    return NULL;
}

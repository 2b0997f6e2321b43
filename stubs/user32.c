/* Stand-in for the Windows user32.dll under Mono (mapped by each program's App.config).
   GetSystemMetrics answers SM_CXSCREEN (0) and SM_CYSCREEN (1) with the X screen's size. */
#include <X11/Xlib.h>

int GetSystemMetrics(int id)
{
    Display *display = XOpenDisplay(NULL);
    int value = 0;
    if (display == NULL)
        return 0;
    if (id == 0)
        value = DisplayWidth(display, DefaultScreen(display));
    else if (id == 1)
        value = DisplayHeight(display, DefaultScreen(display));
    XCloseDisplay(display);
    return value;
}

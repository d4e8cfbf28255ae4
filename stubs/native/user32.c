/* Stand-in for the window manager calls of Windows' user32 that SINativeMethods imports:
   no other window is found, and none is brought to the front. */
#include <stddef.h>

void *FindWindow(const char *class_name, const char *window_name)
{
    (void)class_name;
    (void)window_name;
    return NULL;
}

int SetForegroundWindow(void *hwnd)
{
    (void)hwnd;
    return 0;
}

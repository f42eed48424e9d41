/* Stand-in for the window functions of user32 (no window system here): it keeps the foreground
   window and a minimized flag per window. Built into libuser32.so beside the assemblies. */
#include <stdint.h>

#define SW_MINIMIZE 6
#define SW_RESTORE 9
#define MAX_WINDOWS 64

static intptr_t foreground;
static intptr_t windows[MAX_WINDOWS];
static int minimized[MAX_WINDOWS];
static int window_count;

static int slot(intptr_t hwnd)
{
    for (int i = 0; i < window_count; i++)
        if (windows[i] == hwnd)
            return i;
    if (window_count == MAX_WINDOWS)
        return -1;
    windows[window_count] = hwnd;
    minimized[window_count] = 0;
    return window_count++;
}

int ShowWindow(intptr_t hwnd, int cmd)
{
    int i = slot(hwnd);
    if (i < 0)
        return 0;
    int was_visible = !minimized[i];
    if (cmd == SW_MINIMIZE)
        minimized[i] = 1;
    else if (cmd == SW_RESTORE)
        minimized[i] = 0;
    return was_visible;
}

int ShowWindowAsync(intptr_t hwnd, int cmd)
{
    ShowWindow(hwnd, cmd);
    return 1;
}

int IsIconic(intptr_t hwnd)
{
    int i = slot(hwnd);
    return i >= 0 && minimized[i];
}

int SetForegroundWindow(intptr_t hwnd)
{
    foreground = hwnd;
    return 1;
}

intptr_t GetForegroundWindow(void)
{
    return foreground;
}

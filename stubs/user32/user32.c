/*
 * Stand-in for user32's DestroyIcon (user32.dll), which this Linux machine lacks. Built as
 * libuser32.so, where Mono finds it for DllImport("user32.dll"). It is no window manager: under
 * Mono on Linux an HICON is a libgdiplus GpBitmap (see ../shell32/shell32.c), so destroying the
 * icon disposes that bitmap. It answers nonzero when the icon was destroyed, as user32 does.
 */
extern int GdipDisposeImage(void *image);

int DestroyIcon(void *hIcon)
{
    return hIcon != 0 && GdipDisposeImage(hIcon) == 0;
}

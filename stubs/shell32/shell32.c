/*
 * Stand-in for the Windows shell's SHGetFileInfo (shell32.dll), which this Linux machine lacks.
 * Built as libshell32.so, where Mono finds it for DllImport("shell32.dll"). It is no shell: it
 * hands out plain flat-colour icons, one for a directory and another for a file, 16 px for
 * SHGFI_SMALLICON and 32 px otherwise. Under Mono on Linux an HICON is a libgdiplus GpBitmap, so
 * the icon is a bitmap made with libgdiplus (linked as libgdiplus.so.0, no header: the few
 * prototypes are declared below), which it starts itself if System.Drawing has not yet.
 * Without SHGFI_USEFILEATTRIBUTES the path must exist, as for the shell; else the call fails and
 * answers 0.
 */
#include <string.h>
#include <sys/stat.h>

typedef struct
{
    void *hIcon;
    int iIcon;
    unsigned int dwAttributes;
    /* szDisplayName and szTypeName follow; the caller gives the whole size in cbFileInfo. */
} SHFILEINFO;

/* libgdiplus flat API */
typedef struct
{
    unsigned int GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
} GdiplusStartupInput;

extern int GdiplusStartup(unsigned long *token, const GdiplusStartupInput *input, void *output);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
extern int GdipBitmapSetPixel(void *bitmap, int x, int y, unsigned int argb);

#define GdiplusNotInitialized 18
#define PixelFormat32bppARGB 0x0026200A
#define FILE_ATTRIBUTE_DIRECTORY 16
#define SHGFI_SMALLICON 1
#define SHGFI_USEFILEATTRIBUTES 16
#define SHGFI_ICON 256

static void *make_icon(int size, unsigned int argb)
{
    GdiplusStartupInput input = { 1, 0, 0, 0 };
    unsigned long token;
    void *bitmap = 0;
    int x, y, status;

    status = GdipCreateBitmapFromScan0(size, size, 0, PixelFormat32bppARGB, 0, &bitmap);
    /* The shell needs no caller to have started GDI+: start it when System.Drawing has not yet. */
    if (status == GdiplusNotInitialized && GdiplusStartup(&token, &input, 0) == 0)
        status = GdipCreateBitmapFromScan0(size, size, 0, PixelFormat32bppARGB, 0, &bitmap);
    if (status != 0)
        return 0;
    for (y = 0; y < size; y++)
        for (x = 0; x < size; x++)
            GdipBitmapSetPixel(bitmap, x, y, argb);
    return bitmap;
}

unsigned long SHGetFileInfo(const char *pszPath, unsigned int dwFileAttributes, SHFILEINFO *psfi, unsigned int cbFileInfo, unsigned int uFlags)
{
    struct stat st;
    int directory;

    if (uFlags & SHGFI_USEFILEATTRIBUTES)
        directory = (dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) != 0;
    else if (pszPath != 0 && stat(pszPath, &st) == 0)
        directory = S_ISDIR(st.st_mode);
    else
        return 0;

    memset(psfi, 0, cbFileInfo);
    if (uFlags & SHGFI_ICON)
    {
        /* directories yellow, files blue */
        psfi->hIcon = make_icon((uFlags & SHGFI_SMALLICON) ? 16 : 32, directory ? 0xFFE0C040 : 0xFF4080E0);
        if (psfi->hIcon == 0)
            return 0;
    }
    return 1;
}

/*
 * Stand-in for coredll.dll, the Windows CE system library. This machine has no Windows CE:
 * each function that the program declares writes one line to stderr that names the call,
 * and returns success. Built with gcc into libcoredll.so beside DriversWorkplace.exe,
 * where Mono finds it for "coredll.dll".
 */
#include <stdint.h>
#include <stdio.h>

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { uint8_t op, flags, alpha, format; } BLENDFUNCTION;
typedef int (*WNDENUMPROC)(void *hwnd, void *lparam);

/* Writes a UTF-16 string of count units to stderr as UTF-8. */
static void write_utf16(const uint16_t *text, int count)
{
    for (int i = 0; text && i < count && text[i]; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < count && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) fputc(c, stderr);
        else if (c < 0x800) fprintf(stderr, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else if (c < 0x10000) fprintf(stderr, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        else fprintf(stderr, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
    }
}

int DrawText(void *hdc, const uint16_t *text, int count, RECT *rect, int format)
{
    fprintf(stderr, "coredll: DrawText \"");
    write_utf16(text, count);
    fprintf(stderr, "\"\n");
    return 1;
}

int SetTextColor(void *hdc, int color)
{
    fprintf(stderr, "coredll: SetTextColor %#x\n", color);
    return 0;
}

int SetBkMode(void *hdc, int mode)
{
    fprintf(stderr, "coredll: SetBkMode %d\n", mode);
    return 1;
}

void *SelectObject(void *hdc, void *object)
{
    fprintf(stderr, "coredll: SelectObject\n");
    return object;
}

int DeleteObject(void *object)
{
    fprintf(stderr, "coredll: DeleteObject\n");
    return 1;
}

int AlphaBlend(void *hdcDest, int xDest, int yDest, int widthDest, int heightDest,
               void *hdcSrc, int xSrc, int ySrc, int widthSrc, int heightSrc, BLENDFUNCTION blend)
{
    fprintf(stderr, "coredll: AlphaBlend %dx%d alpha %d\n", widthDest, heightDest, blend.alpha);
    return 1;
}

void *GetDC(void *hwnd)
{
    fprintf(stderr, "coredll: GetDC\n");
    return 0;
}

int ReleaseDC(void *hwnd, void *hdc)
{
    fprintf(stderr, "coredll: ReleaseDC\n");
    return 1;
}

int KernelIoControl(int code, void *inBuf, int inSize, void *outBuf, int outSize, int *bytesReturned)
{
    fprintf(stderr, "coredll: KernelIoControl %#x (device reset)\n", code);
    return 1;
}

int EnumWindows(WNDENUMPROC callback, void *lparam)
{
    fprintf(stderr, "coredll: EnumWindows (no windows)\n");
    return 1;
}

int GetWindowThreadProcessId(void *hwnd, int *processId)
{
    fprintf(stderr, "coredll: GetWindowThreadProcessId\n");
    if (processId) *processId = 0;
    return 0;
}

int ShowWindow(void *hwnd, int command)
{
    fprintf(stderr, "coredll: ShowWindow %d\n", command);
    return 1;
}

int SetForegroundWindow(void *hwnd)
{
    fprintf(stderr, "coredll: SetForegroundWindow\n");
    return 1;
}

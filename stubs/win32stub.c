/*
 * Stand-in for the parts of Windows' user32.dll and imm32.dll that ListViewCALRALIX calls through
 * DllImport, so the control runs under Mono on Linux. It is not Windows: ToUnicodeEx knows a US
 * keyboard only, the IME calls succeed and change nothing (Linux has no IMM), and SetFocus hands
 * the window back to Mono's own focus handling. Built by src/ListViewCALRALIX.csproj with gcc and
 * reached through the dllmap in ListViewCALRALIX.dll.config.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stddef.h>

typedef int BOOL;
typedef uint16_t WCHAR;

/* user32.dll */

/*
 * Under Mono a window handle is one of Mono's own, and Mono keeps the keyboard focus itself, so
 * the window is found with Control.FromHandle and focused with Control.Focus through Mono's
 * embedding API, in the process that called.
 */
void *SetFocus(void *hWnd)
{
    typedef void *(*image_loaded_t)(const char *);
    typedef void *(*class_from_name_t)(void *, const char *, const char *);
    typedef void *(*method_from_name_t)(void *, const char *, int);
    typedef void *(*runtime_invoke_t)(void *, void *, void **, void **);
    image_loaded_t image_loaded = (image_loaded_t)dlsym(RTLD_DEFAULT, "mono_image_loaded");
    class_from_name_t class_from_name = (class_from_name_t)dlsym(RTLD_DEFAULT, "mono_class_from_name");
    method_from_name_t method_from_name = (method_from_name_t)dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    runtime_invoke_t runtime_invoke = (runtime_invoke_t)dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    void *image, *control_class, *control, *exc = NULL;
    void *args[1] = { &hWnd };

    if (!image_loaded || !class_from_name || !method_from_name || !runtime_invoke)
        return NULL;
    image = image_loaded("System.Windows.Forms");
    control_class = image ? class_from_name(image, "System.Windows.Forms", "Control") : NULL;
    if (!control_class)
        return NULL;
    control = runtime_invoke(method_from_name(control_class, "FromHandle", 1), NULL, args, &exc);
    if (!control || exc)
        return NULL;
    runtime_invoke(method_from_name(control_class, "Focus", 0), control, NULL, &exc);
    return exc ? NULL : hWnd;
}

BOOL GetKeyboardState(uint8_t *lpKeyState)
{
    (void)lpKeyState;
    return 1;
}

unsigned int MapVirtualKey(unsigned int uCode, unsigned int uMapType)
{
    (void)uCode;
    (void)uMapType;
    return 0;
}

void *GetKeyboardLayout(unsigned int idThread)
{
    (void)idThread;
    return (void *)0x04090409; /* en-US */
}

/* The character a US keyboard types for a virtual-key code, 0 for none. */
static WCHAR us_char(unsigned int vk, int shift)
{
    static const char shifted_digits[] = ")!@#$%^&*(";
    static const struct { unsigned char vk; char plain, shifted; } oem[] = {
        { 0xBA, ';', ':' }, { 0xBB, '=', '+' }, { 0xBC, ',', '<' }, { 0xBD, '-', '_' },
        { 0xBE, '.', '>' }, { 0xBF, '/', '?' }, { 0xC0, '`', '~' }, { 0xDB, '[', '{' },
        { 0xDC, '\\', '|' }, { 0xDD, ']', '}' }, { 0xDE, '\'', '"' },
    };
    size_t i;

    if (vk >= 'A' && vk <= 'Z')
        return shift ? vk : vk - 'A' + 'a';
    if (vk >= '0' && vk <= '9')
        return shift ? shifted_digits[vk - '0'] : vk;
    if (vk >= 0x60 && vk <= 0x69) /* numpad 0-9 */
        return '0' + (vk - 0x60);
    switch (vk) {
    case 0x20: return ' ';
    case 0x6A: return '*';
    case 0x6B: return '+';
    case 0x6D: return '-';
    case 0x6E: return '.';
    case 0x6F: return '/';
    }
    for (i = 0; i < sizeof oem / sizeof oem[0]; i++)
        if (oem[i].vk == vk)
            return shift ? oem[i].shifted : oem[i].plain;
    return 0;
}

/* wVirtKey arrives as a .NET Keys value: the key code in the low byte, Shift as bit 0x10000. */
int ToUnicodeEx(unsigned int wVirtKey, unsigned int wScanCode, const uint8_t *lpKeyState,
                WCHAR *pwszBuff, int cchBuff, unsigned int wFlags, void *dwhkl)
{
    WCHAR c = us_char(wVirtKey & 0xFF, (wVirtKey & 0x10000) != 0);

    (void)wScanCode;
    (void)lpKeyState;
    (void)wFlags;
    (void)dwhkl;
    if (c == 0 || cchBuff < 1)
        return 0;
    pwszBuff[0] = c;
    if (cchBuff > 1)
        pwszBuff[1] = 0;
    return 1;
}

/* imm32.dll: every call succeeds and changes nothing. */

void *ImmGetContext(void *hWnd)
{
    return hWnd;
}

int ImmGetCompositionString(void *hIMC, int dwIndex, void *lpBuf, int dwBufLen)
{
    (void)hIMC;
    (void)dwIndex;
    (void)lpBuf;
    (void)dwBufLen;
    return 0;
}

BOOL ImmReleaseContext(void *hWnd, void *hIMC)
{
    (void)hWnd;
    (void)hIMC;
    return 1;
}

void *ImmCreateContext(void)
{
    return (void *)1;
}

BOOL ImmAssociateContextEx(void *hWnd, void *hIMC, unsigned int dwFlags)
{
    (void)hWnd;
    (void)hIMC;
    (void)dwFlags;
    return 1;
}

BOOL ImmSetCompositionWindow(void *hIMC, void *lpCompForm)
{
    (void)hIMC;
    (void)lpCompForm;
    return 1;
}

BOOL ImmSetOpenStatus(void *hIMC, BOOL fOpen)
{
    (void)hIMC;
    (void)fOpen;
    return 1;
}

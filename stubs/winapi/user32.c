/* Stand-in for the user32.dll functions that DioVISTAMgrLib's NativeMethods imports
 * (RegisterWindowMessageW, SetPropW, GetPropW, RemovePropW, SetForegroundWindow), built into
 * libuser32.so, which Mono loads for DllImport("user32.dll") from beside the assembly.
 * Strings are UTF-16 (CharSet.Unicode); errors set errno to the Win32 error code (SetLastError). */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>

typedef uint16_t WCHAR;
typedef void *HWND;
typedef void *HANDLE;

#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INVALID_WINDOW_HANDLE 1400

static WCHAR fold(WCHAR c) { return (c >= 'a' && c <= 'z') ? (WCHAR)(c - 'a' + 'A') : c; }

/* Registered message ids lie in 0xC000-0xFFFF; the same string (case-insensitive, as Windows'
 * atoms) gives the same id in every process, from an FNV-1a hash of the string. */
unsigned int RegisterWindowMessageW(const WCHAR *name)
{
    uint32_t h = 2166136261u;
    if (name == NULL || *name == 0) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    for (; *name; name++)
        h = (h ^ fold(*name)) * 16777619u;
    return 0xC000u + (h % 0x4000u);
}

/* The property table: one list of (window, name, data) for the process. */
struct prop {
    struct prop *next;
    HWND hwnd;
    WCHAR *name;
    HANDLE data;
};
static struct prop *props;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int same_name(const WCHAR *a, const WCHAR *b)
{
    for (; *a && fold(*a) == fold(*b); a++, b++)
        ;
    return fold(*a) == fold(*b);
}

static struct prop **find(HWND hwnd, const WCHAR *name)
{
    struct prop **p = &props;
    for (; *p; p = &(*p)->next)
        if ((*p)->hwnd == hwnd && same_name((*p)->name, name))
            break;
    return p;
}

int SetPropW(HWND hwnd, const WCHAR *name, HANDLE data)
{
    struct prop **p, *n;
    size_t len = 0;
    if (hwnd == NULL) {
        errno = ERROR_INVALID_WINDOW_HANDLE;
        return 0;
    }
    if (name == NULL) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    pthread_mutex_lock(&lock);
    p = find(hwnd, name);
    if (*p == NULL) {
        while (name[len])
            len++;
        n = malloc(sizeof *n);
        if (n == NULL || (n->name = malloc((len + 1) * sizeof(WCHAR))) == NULL) {
            free(n);
            pthread_mutex_unlock(&lock);
            errno = ERROR_NOT_ENOUGH_MEMORY;
            return 0;
        }
        for (size_t i = 0; i <= len; i++)
            n->name[i] = name[i];
        n->hwnd = hwnd;
        n->next = NULL;
        *p = n;
    }
    (*p)->data = data;
    pthread_mutex_unlock(&lock);
    return 1;
}

HANDLE GetPropW(HWND hwnd, const WCHAR *name)
{
    HANDLE data = NULL;
    if (hwnd == NULL || name == NULL)
        return NULL;
    pthread_mutex_lock(&lock);
    struct prop **p = find(hwnd, name);
    if (*p)
        data = (*p)->data;
    pthread_mutex_unlock(&lock);
    return data;
}

HANDLE RemovePropW(HWND hwnd, const WCHAR *name)
{
    HANDLE data = NULL;
    if (hwnd == NULL || name == NULL)
        return NULL;
    pthread_mutex_lock(&lock);
    struct prop **p = find(hwnd, name), *n = *p;
    if (n) {
        data = n->data;
        *p = n->next;
        free(n->name);
        free(n);
    }
    pthread_mutex_unlock(&lock);
    return data;
}

/* Mono's X11 driver raises and focuses its own windows; there is no foreground lock to release
 * here, so a valid window handle succeeds. */
int SetForegroundWindow(HWND hwnd)
{
    return hwnd != NULL;
}

/*
 * Stand-in support shared by the Windows API stand-ins in this folder (not itself a Windows
 * library): the Win32 types they take, UTF-16 <-> UTF-8 path conversion, and the mapping of POSIX
 * errno values to the Win32 error codes that the callers read. Mono reads errno for
 * DllImport(SetLastError = true), so a failing function leaves the Win32 code in errno.
 */
#ifndef WINAPI_STANDIN_H
#define WINAPI_STANDIN_H

#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef unsigned int UINT;
typedef uint16_t WCHAR;
typedef void *HANDLE;

#define TRUE 1
#define FALSE 0
#define MAX_PATH 260
#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_NOT_SAME_DEVICE 17
#define ERROR_WRITE_PROTECT 19
#define ERROR_GEN_FAILURE 31
#define ERROR_NOT_SUPPORTED 50
#define ERROR_FILE_EXISTS 80
#define ERROR_INVALID_PARAMETER 87
#define ERROR_BUFFER_OVERFLOW 111
#define ERROR_DISK_FULL 112
#define ERROR_INVALID_NAME 123
#define ERROR_DIR_NOT_EMPTY 145
#define ERROR_ALREADY_EXISTS 183
#define ERROR_FILENAME_EXCED_RANGE 206

#define FILE_ATTRIBUTE_READONLY 0x01
#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define FILE_ATTRIBUTE_NORMAL 0x80
#define FILE_ATTRIBUTE_REPARSE_POINT 0x400

/* Leaves the Win32 error code where Marshal.GetLastWin32Error finds it under Mono. */
static inline void set_last_error(int code)
{
    errno = code;
}

static inline int is_sep(WCHAR c)
{
    return c == '\\' || c == '/';
}

static inline size_t wlen(const WCHAR *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    return n;
}

/* UTF-16 -> UTF-8, each '\' made '/', as Windows takes both separators. Returns a malloc'd string,
 * or NULL (ERROR_INVALID_PARAMETER set) when s is NULL. */
static inline char *to_host_path(const WCHAR *s)
{
    if (!s) {
        set_last_error(ERROR_INVALID_PARAMETER);
        return NULL;
    }
    size_t n = wlen(s);
    char *out = malloc(n * 3 + 1), *p = out;
    if (!out) {
        set_last_error(ERROR_NOT_ENOUGH_MEMORY);
        return NULL;
    }
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c == '\\')
            c = '/';
        if (c < 0x80) {
            *p++ = (char)c;
        } else if (c < 0x800) {
            *p++ = (char)(0xC0 | c >> 6);
            *p++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *p++ = (char)(0xE0 | c >> 12);
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else {
            *p++ = (char)(0xF0 | c >> 18);
            *p++ = (char)(0x80 | (c >> 12 & 0x3F));
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = '\0';
    return out;
}

/* UTF-8 -> UTF-16 into out (room for cap units with the terminator). Returns the length written,
 * or -1 when it does not fit. */
static inline long to_wide(const char *s, WCHAR *out, size_t cap)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t n = 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more)
            c &= 0x3F >> more;
        for (; more > 0 && (*p & 0xC0) == 0x80; more--)
            c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) {
            if (n + 2 >= cap)
                return -1;
            c -= 0x10000;
            out[n++] = (WCHAR)(0xD800 + (c >> 10));
            out[n++] = (WCHAR)(0xDC00 + (c & 0x3FF));
        } else {
            if (n + 1 >= cap)
                return -1;
            out[n++] = (WCHAR)c;
        }
    }
    out[n] = 0;
    return (long)n;
}

/* The Win32 code for a POSIX errno from an operation on path. A missing entry is
 * ERROR_FILE_NOT_FOUND when its folder exists, else ERROR_PATH_NOT_FOUND, as on Windows. */
static inline int win32_error(int err, const char *path)
{
    switch (err) {
    case ENOENT: {
        const char *slash = path ? strrchr(path, '/') : NULL;
        if (!slash)
            return ERROR_FILE_NOT_FOUND;
        char *dir = strndup(path, slash == path ? 1 : (size_t)(slash - path));
        struct stat st;
        int found = dir && stat(dir, &st) == 0 && S_ISDIR(st.st_mode);
        free(dir);
        return found ? ERROR_FILE_NOT_FOUND : ERROR_PATH_NOT_FOUND;
    }
    case ENOTDIR: return ERROR_PATH_NOT_FOUND;
    case EACCES:
    case EPERM:
    case EISDIR: return ERROR_ACCESS_DENIED;
    case EEXIST: return ERROR_ALREADY_EXISTS;
    case ENOTEMPTY: return ERROR_DIR_NOT_EMPTY;
    case EXDEV: return ERROR_NOT_SAME_DEVICE;
    case EROFS: return ERROR_WRITE_PROTECT;
    case ENOSPC: return ERROR_DISK_FULL;
    case ENAMETOOLONG: return ERROR_FILENAME_EXCED_RANGE;
    case EINVAL: return ERROR_INVALID_NAME;
    case ENOMEM: return ERROR_NOT_ENOUGH_MEMORY;
    default: return ERROR_GEN_FAILURE;
    }
}

#endif

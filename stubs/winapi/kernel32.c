/*
 * Stand-in for the Windows kernel32.dll functions that the code imports (dormeTix.Core's
 * Platforms.WindowsAPI): the ...W file functions, written from their callers and done with POSIX
 * calls. Paths come as UTF-16 and may use '\' or '/'. On failure each function leaves the Win32
 * error code in errno, which Mono returns from Marshal.GetLastWin32Error.
 * Built into bin/libkernel32.so; dormeTix.Core.dll.config maps kernel32.dll to it under Mono.
 * Each function is a section of its own; new imports go at the end of this file.
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <stdio.h>
#include <time.h>
#include <unistd.h>

#include "winapi.h"

static DWORD attributes_of(const struct stat *st, const struct stat *target)
{
    DWORD attr = 0;
    if (S_ISLNK(st->st_mode)) {
        attr |= FILE_ATTRIBUTE_REPARSE_POINT;
        st = target;
    }
    if (S_ISDIR(st->st_mode))
        attr |= FILE_ATTRIBUTE_DIRECTORY;
    if (!(st->st_mode & S_IWUSR))
        attr |= FILE_ATTRIBUTE_READONLY;
    return attr ? attr : FILE_ATTRIBUTE_NORMAL;
}

/* ---- GetFileAttributesW: INVALID_FILE_ATTRIBUTES (0xFFFFFFFF) on failure ---- */

DWORD GetFileAttributesW(const WCHAR *fileName)
{
    char *path = to_host_path(fileName);
    if (!path)
        return 0xFFFFFFFF;
    struct stat st, target;
    if (lstat(path, &st) != 0) {
        int err = win32_error(errno, path);
        free(path);
        set_last_error(err);
        return 0xFFFFFFFF;
    }
    if (S_ISLNK(st.st_mode) && stat(path, &target) != 0)
        target = st;
    free(path);
    return attributes_of(&st, &target);
}

/* ---- SetThreadErrorMode: no error dialogs exist here, so the mode is only kept per thread ---- */

static __thread DWORD thread_error_mode;

BOOL SetThreadErrorMode(DWORD newMode, DWORD *oldMode)
{
    if (oldMode)
        *oldMode = thread_error_mode;
    thread_error_mode = newMode;
    return TRUE;
}

/* ---- FindFirstFileExW / FindClose: the attributes of the one path given (its caller's
 * FindExInfoBasic, FindExSearchNameMatch, no filter, flags 0) ---- */

typedef struct {
    DWORD dwFileAttributes;
    uint8_t rest[588]; /* the times, sizes and names that follow, left zero */
} WIN32_FIND_DATAW;

static char find_handle;

HANDLE FindFirstFileExW(const WCHAR *fileName, int infoLevelId, WIN32_FIND_DATAW *findFileData,
                        int searchOp, void *searchFilter, DWORD additionalFlags)
{
    (void)infoLevelId, (void)searchOp, (void)searchFilter, (void)additionalFlags;
    DWORD attr = GetFileAttributesW(fileName);
    if (attr == 0xFFFFFFFF)
        return INVALID_HANDLE_VALUE;
    memset(findFileData, 0, sizeof *findFileData);
    findFileData->dwFileAttributes = attr;
    return &find_handle;
}

BOOL FindClose(HANDLE findFile)
{
    if (!findFile || findFile == INVALID_HANDLE_VALUE) {
        set_last_error(ERROR_INVALID_HANDLE);
        return FALSE;
    }
    return TRUE;
}

/* ---- CreateDirectoryW (security attributes are not applied) ---- */

BOOL CreateDirectoryW(const WCHAR *pathName, void *securityAttributes)
{
    (void)securityAttributes;
    char *path = to_host_path(pathName);
    if (!path)
        return FALSE;
    int ok = mkdir(path, 0777) == 0;
    int err = ok ? 0 : win32_error(errno, path);
    free(path);
    if (!ok)
        set_last_error(err);
    return ok;
}

/* ---- GetTempFileNameW: <path>/<first 3 chars of prefix><hex>.TMP, created (uUnique is always 0) ---- */

UINT GetTempFileNameW(const WCHAR *pathName, const WCHAR *prefixString, UINT unique, WCHAR *tempFileName)
{
    WCHAR prefix3[4] = { 0 };
    for (int i = 0; i < 3 && prefixString && prefixString[i]; i++)
        prefix3[i] = prefixString[i];
    char *dir = to_host_path(pathName), *prefix = to_host_path(prefix3);
    char *name = dir && prefix ? malloc(strlen(dir) + strlen(prefix) + 16) : NULL;
    int err = 0;
    if (!tempFileName) {
        err = ERROR_INVALID_PARAMETER;
    } else if (!name) {
        err = dir && prefix ? ERROR_NOT_ENOUGH_MEMORY : errno;
    } else {
        const char *sep = *dir && dir[strlen(dir) - 1] == '/' ? "" : "/";
        UINT u = ((UINT)time(NULL) ^ (UINT)getpid() << 4) % 0xFFFF + 1;
        for (UINT tries = 0;; tries++) {
            sprintf(name, "%s%s%s%X.TMP", dir, sep, prefix, u);
            if (to_wide(name, tempFileName, MAX_PATH) < 0) {
                err = ERROR_BUFFER_OVERFLOW;
                break;
            }
            int fd = open(name, O_WRONLY | O_CREAT | O_EXCL, 0666);
            if (fd >= 0) {
                close(fd);
                break;
            }
            if (errno != EEXIST) {
                err = win32_error(errno, name);
                break;
            }
            if (tries == 0xFFFF) {
                err = ERROR_FILE_EXISTS;
                break;
            }
            u = u % 0xFFFF + 1;
        }
        unique = u;
    }
    free(dir);
    free(prefix);
    free(name);
    if (err) {
        set_last_error(err);
        return 0;
    }
    return unique;
}

/* ---- MoveFileExW: rename, honouring the MOVEFILE_ flags ---- */

#define MOVEFILE_REPLACE_EXISTING 0x01
#define MOVEFILE_COPY_ALLOWED 0x02
#define MOVEFILE_DELAY_UNTIL_REBOOT 0x04
#define MOVEFILE_WRITE_THROUGH 0x08
#define MOVEFILE_CREATE_HARDLINK 0x10 /* reserved, no effect */
#define MOVEFILE_FAIL_IF_NOT_TRACKABLE 0x20 /* local links are always tracked: no effect */

/* Copies src to dst (created or truncated), flushed when sync; returns 0 or an errno. */
static int copy_file(const char *src, const char *dst, mode_t mode, int sync)
{
    int in = open(src, O_RDONLY);
    if (in < 0)
        return errno;
    int out = open(dst, O_WRONLY | O_CREAT | O_TRUNC, mode & 07777), err = 0;
    if (out < 0) {
        err = errno;
        close(in);
        return err;
    }
    char buf[65536];
    ssize_t n;
    while (!err && (n = read(in, buf, sizeof buf)) != 0) {
        if (n < 0) {
            err = errno;
            break;
        }
        for (ssize_t off = 0, w; !err && off < n; off += w)
            if ((w = write(out, buf + off, (size_t)(n - off))) < 0)
                err = errno;
    }
    if (!err && sync && fsync(out) != 0)
        err = errno;
    if (close(out) != 0 && !err)
        err = errno;
    close(in);
    if (err)
        unlink(dst);
    return err;
}

static int move_file(const char *src, const char *dst, DWORD flags)
{
    struct stat ss, ds;
    if (lstat(src, &ss) != 0)
        return win32_error(errno, src);
    if (lstat(dst, &ds) == 0) {
        if (!(flags & MOVEFILE_REPLACE_EXISTING))
            return ERROR_ALREADY_EXISTS;
        if (S_ISDIR(ds.st_mode))
            return ERROR_ACCESS_DENIED;
    }
    if (rename(src, dst) == 0)
        return 0;
    if (errno != EXDEV)
        return win32_error(errno, errno == ENOENT ? dst : src);
    /* another volume: files only, and only by copy and delete when allowed */
    if (!(flags & MOVEFILE_COPY_ALLOWED))
        return ERROR_NOT_SAME_DEVICE;
    if (!S_ISREG(ss.st_mode))
        return ERROR_ACCESS_DENIED;
    int err = copy_file(src, dst, ss.st_mode, flags & MOVEFILE_WRITE_THROUGH);
    if (!err && unlink(src) != 0)
        err = errno;
    return err ? win32_error(err, dst) : 0;
}

BOOL MoveFileExW(const WCHAR *existingFileName, const WCHAR *newFileName, DWORD flags)
{
    const DWORD known = MOVEFILE_REPLACE_EXISTING | MOVEFILE_COPY_ALLOWED | MOVEFILE_DELAY_UNTIL_REBOOT |
                        MOVEFILE_WRITE_THROUGH | MOVEFILE_CREATE_HARDLINK | MOVEFILE_FAIL_IF_NOT_TRACKABLE;
    if (flags & ~known) {
        set_last_error(ERROR_INVALID_PARAMETER);
        return FALSE;
    }
    if (flags & MOVEFILE_DELAY_UNTIL_REBOOT) {
        /* there is no reboot-time rename here */
        set_last_error(ERROR_NOT_SUPPORTED);
        return FALSE;
    }
    char *src = to_host_path(existingFileName), *dst = src ? to_host_path(newFileName) : NULL;
    int err = dst ? move_file(src, dst, flags) : errno;
    free(src);
    free(dst);
    if (err)
        set_last_error(err);
    return !err;
}

/* ---- CreateHardLinkW (security attributes are not applied) ---- */

BOOL CreateHardLinkW(const WCHAR *fileName, const WCHAR *existingFileName, void *securityAttributes)
{
    (void)securityAttributes;
    char *path = to_host_path(fileName), *existing = path ? to_host_path(existingFileName) : NULL;
    int err = !existing ? errno : 0;
    struct stat st;
    if (existing && link(existing, path) != 0) {
        err = errno;
        err = win32_error(err, lstat(existing, &st) != 0 ? existing : path);
    }
    free(path);
    free(existing);
    if (err)
        set_last_error(err);
    return !err;
}

/* ---- GetCurrentThreadId (DioVISTAMgrLib NativeMethods): the kernel's id of the calling thread ---- */

#include <sys/syscall.h>

DWORD GetCurrentThreadId(void)
{
    return (DWORD)syscall(SYS_gettid);
}

/* ---- GetTickCount64 (DioVISTAMgrLib NativeMethods): milliseconds since the system started,
 * monotonic, counting suspend like Windows' tick count ---- */

uint64_t GetTickCount64(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_BOOTTIME, &ts);
    return (uint64_t)ts.tv_sec * 1000u + (uint64_t)(ts.tv_nsec / 1000000);
}

/* Stand-in for the kernel32.dll functions that the code imports, built into libkernel32.so.
 * kernel32.dll is taken by a dllmap in /etc/mono/config, so each importing assembly has a
 * <Assembly>.dll.config beside it that maps kernel32.dll to libkernel32.so. */
#define _GNU_SOURCE
#include <stdint.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

/* DioVISTAMgrLib NativeMethods: the kernel's id of the calling thread. */
uint32_t GetCurrentThreadId(void)
{
    return (uint32_t)syscall(SYS_gettid);
}

/* DioVISTAMgrLib NativeMethods: milliseconds since the system started (monotonic, counts
 * suspend like Windows' tick count). */
uint64_t GetTickCount64(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_BOOTTIME, &ts);
    return (uint64_t)ts.tv_sec * 1000u + (uint64_t)(ts.tv_nsec / 1000000);
}

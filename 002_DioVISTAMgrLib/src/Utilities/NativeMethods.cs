/*
 * Declares the user32 and kernel32 functions used elsewhere in the library. They cover window
 * messages and properties, bringing a window to the front, and thread-id and tick-count queries.
 */
using System;
using System.Runtime.InteropServices;

namespace DioVISTAMgrLib.Utilities;

/// <summary>
/// user32/kernel32 imports. Under Mono they come from libuser32.so and libkernel32.so beside the
/// assembly (stubs/winapi; DioVISTAMgrLib.dll.config maps kernel32.dll).
/// </summary>
internal static class NativeMethods
{
    /// <summary>
    /// Returns the same message id for the same string across the system, and zero on failure.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "RegisterWindowMessageW", CharSet = CharSet.Unicode)]
    public static extern int RegisterWindowMessage(string lpString);

    /// <summary>
    /// Returns false on failure, and SetLastError lets Marshal.GetLastWin32Error give the code.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetPropW", CharSet = CharSet.Unicode, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool SetProp(IntPtr hWnd, string lpString, IntPtr hData);

    [DllImport("user32.dll", EntryPoint = "RemovePropW", CharSet = CharSet.Unicode)]
    public static extern IntPtr RemoveProp(IntPtr hWnd, string lpString);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool SetForegroundWindow(IntPtr hWnd);

    [DllImport("kernel32.dll")]
    public static extern uint GetCurrentThreadId();

    /// <summary>
    /// Milliseconds since system start, as a 64-bit count.
    /// </summary>
    [DllImport("kernel32.dll")]
    public static extern long GetTickCount64();
}

/*
 * Gives the milliseconds since system start as a 64-bit value from the native GetTickCount64.
 */
namespace DioVISTAMgrLib.Utilities;

internal static class EnvironmentEx
{
    public static long TickCount64
    {
        get { return NativeMethods.GetTickCount64(); }
    }
}

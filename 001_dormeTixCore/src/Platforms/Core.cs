/*
 * Reports whether the process runs 32-bit or 64-bit by checking the native pointer size.
 */
using System;

namespace dormeTix.Core.Platforms
{
    public static class Core
    {
        public static bool Is32BitMode
        {
            get { return IntPtr.Size == 4; }
        }
        public static bool Is64BitMode
        {
            get { return IntPtr.Size == 8; }
        }
    }
}

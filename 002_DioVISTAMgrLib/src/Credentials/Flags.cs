/*
 * Bit flags that can be combined; no member uses bit 0x1.
 */
using System;

namespace DioVISTAMgrLib.Credentials
{
    [Flags]
    internal enum Flags
    {
        None = 0,
        PromptNow = 0x00000002,
        UsernameTarget = 0x00000004,
    }
}

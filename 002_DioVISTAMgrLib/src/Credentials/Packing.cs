/*
 * Bit flags that can be OR-ed together; each named member is a distinct bit from 0x1 to 0x8.
 */
using System;

namespace DioVISTAMgrLib.Credentials
{
    [Flags]
    internal enum Packing
    {
        None = 0,
        ProtectedCredentials = 0x1,
        WowBuffer = 0x2,
        GenericCredentials = 0x4,
        IdProviderCredentials = 0x8
    }
}

/*
 * Bit flags where None is zero and only one option bit exists.
 */
using System;

namespace DioVISTAMgrLib.Credentials
{
    [Flags]
    internal enum WriteFlag
    {
        None = 0,
        PreserveCredentialBlob = 0x1
    }
}

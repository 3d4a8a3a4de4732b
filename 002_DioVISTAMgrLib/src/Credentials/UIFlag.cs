/*
 * Combinable bit flags, each a distinct bit, with no zero member, so an empty combination prints
 * as 0 rather than a name.
 */
using System;

namespace DioVISTAMgrLib.Credentials
{
    [Flags]
    internal enum UIFlag
    {
        Generic = 0x00000001,
        CheckBox = 0x00000002,
        AuthPackageOnly = 0x00000010,
        InCredOnly = 0x00000020,
        EnumerateAdmins = 0x00000100,
        EnumerateCurrentUser = 0x00000200,
        SecurePrompt = 0x00001000,
        Pack32Wow = 0x10000000,
    }
}

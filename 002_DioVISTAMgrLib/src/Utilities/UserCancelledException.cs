/*
 * Signals a user cancellation, such as dismissing the proxy credential prompt.
 */
using System;

namespace DioVISTAMgrLib.Utilities;

internal class UserCancelledException : Exception
{
    public UserCancelledException()
    {
    }
}

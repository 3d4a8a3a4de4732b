/*
 * Lists authentication outcomes as explicit, non-contiguous codes. OK is 0 and the rest sit in the
 * 100s, 200s, 300s and 600s, so only these exact integers cast to named members.
 */
namespace DioVISTAMgrLib.Auths
{
    internal enum AuthStatus
    {
        OK = 0,

        Unauthorized = 100,

        Expired = 101,

        Locked = 103,

        Simultaneous = 104,

        BadKey = 106,

        InteractiveRequired = 201,

        Fail = 302,

        ConnectError = 600,

        HttpError = 601,

        ServerError = 602,

        AuthorizationError = 603,

        VerificationCodeError = 604,

        UnknownError = 605,

        ThreadError = 606,

        InternalError = 607,

        Undefined = 608
    }
}

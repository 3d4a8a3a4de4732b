// Stand-in for the outside library WebLicenseLib (namespace WebLicenseLib.Models), which no registry
// serves: the XML replies of the licence server, written from their callers in
// 002_DioVISTAMgrLib/src/Auths (WebAuth, ActivationData).
using System;

namespace WebLicenseLib.Models
{
    /// <summary>The numbers equal AuthStatus's: WebAuth casts one to the other.</summary>
    public enum ServerStatus
    {
        OK = 0,
        Unauthorized = 100,
        Expired = 101,
        Locked = 103,
        Simultaneous = 104,
        BadKey = 106,
        InteractiveRequired = 201,
        Fail = 302,
    }

    /// <summary>Reply to /auth/0: the combined nonce, the Base64 salt and the iteration count.</summary>
    public class ServerFirst
    {
        public ServerStatus Status { get; set; }
        public string? Nonce { get; set; }
        public string? Salt { get; set; }
        public int Iteration { get; set; }
    }

    /// <summary>Reply to /auth/1: the active token (AES with the hash key), intervals in seconds.</summary>
    public class ServerFinal
    {
        public ServerStatus Status { get; set; }
        public string? ServerSignature { get; set; }
        public string? ActiveToken { get; set; }
        public int ActivateInterval { get; set; }
        public int AuthorizationFailure { get; set; }
        public int ActivationFailure { get; set; }
        public DateTime Expire { get; set; }
        public string? MapData { get; set; }
    }

    /// <summary>Reply to /activate/.</summary>
    public class ActivateResult
    {
        public ServerStatus Status { get; set; }
        public string? ServerSignature { get; set; }
    }
}

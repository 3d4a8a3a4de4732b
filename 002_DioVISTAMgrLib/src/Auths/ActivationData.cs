/*
 * Validates the server's final authentication response and keeps its activation parameters, with
 * the active token decrypted by the supplied password.
 */
using System;
using static DioVISTAMgrLib.IO.Loggers;
using DioVISTAMgrLib.Utilities;
using WebLicenseLib.Auths;
using WebLicenseLib.Models;

namespace DioVISTAMgrLib.Auths {
    internal class ActivationData {
        public string ActiveToken { get; }
        public int ActivateInterval { get; }
        public int GracePeriodForAuthorizationFailure { get; }
        public int GracePeriodForActivationFailure { get; }
        public DateTime Expire { get; }
        public string MapData { get; }

        public ActivationData(ServerFinal serverFinal, string encodedPassword) {
            // An empty token or any non-positive interval or grace period rejects the whole
            // response with UnauthorizedException.Default, so every instance holds a token and
            // positive values.
            if (StringEx.IsNullOrEmpty(serverFinal.ActiveToken)) {
                AppLog.Error("Invalid activeToken");
                throw UnauthorizedException.Default;
            }
            if (serverFinal.ActivateInterval <= 0 || serverFinal.AuthorizationFailure <= 0 || serverFinal.ActivationFailure <= 0) {
                AppLog.Error($"Invalid activation parameter {serverFinal.ActivateInterval}, {serverFinal.AuthorizationFailure}, {serverFinal.ActivationFailure}");
                throw UnauthorizedException.Default;
            }

            this.ActiveToken = AesHelper.Decrypt(encodedPassword, serverFinal.ActiveToken);
            this.ActivateInterval = serverFinal.ActivateInterval;
            this.GracePeriodForActivationFailure = serverFinal.ActivationFailure;
            this.GracePeriodForAuthorizationFailure = serverFinal.AuthorizationFailure;
            this.Expire = serverFinal.Expire;
            // A missing MapData becomes empty, which CreateUserData can still share.
            this.MapData = serverFinal.MapData ?? string.Empty;
        }
    }
}

/*
 * Runs periodic re-activation on its own thread. The outcome is exposed as AuthStatus, and the
 * matching WebLicense server code as ServerStatus; each raises its changed event only when the
 * value differs. The events are raised on the worker's thread, so UI handlers need to marshal.
 */
using System;
using DioVISTAMgrLib.Configurations;
using DioVISTAMgrLib.Utilities;
using static DioVISTAMgrLib.Auths.WebAuth;

namespace DioVISTAMgrLib.Auths {
    internal class ActivationWorker : BackgroundWorker {
        public event EventHandler? ServerStatusChanged;
        public uint ServerStatus {
            get => _serverStatus;
            private set {
                if (value != _serverStatus) {
                    _serverStatus = value;
                    ServerStatusChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        private uint _serverStatus = WebLicenseApi.WLERR_AUTHORIZING;

        public event EventHandler? AuthStatusChanged;
        public AuthStatus AuthStatus {
            get => _authStatus;
            private set {
                if (value != _authStatus) {
                    _authStatus = value;
                    AuthStatusChanged?.Invoke(this, EventArgs.Empty);
                    // AuthStatusChanged fires before ServerStatus is updated. OK maps to no
                    // errors, and Unauthorized, Expired and Simultaneous map to activation failed.
                    // Every other status, Fail included, maps to still activating.
                    ServerStatus = value switch {
                        AuthStatus.OK => WebLicenseApi.WLERR_NO_ERRORS,
                        AuthStatus.Unauthorized or AuthStatus.Expired or AuthStatus.Simultaneous => WebLicenseApi.WLERR_ACTIVATE_FAILED,
                        _ => WebLicenseApi.WLERR_ACTIVATING,
                    };
                }
            }
        }
        private AuthStatus _authStatus = AuthStatus.Undefined;

        private AppConfigurationSection AppConfig { get; }
        private Account Account { get; }
        private ActivationData ActivationData { get; }

        public ActivationWorker(AppConfigurationSection appConfig, Account account, ActivationData activationData) {
            this.AppConfig = appConfig;
            this.Account = account;
            this.ActivationData = activationData;
        }

        protected override void ThreadStart() {
            // Setting OK first reports WLERR_NO_ERRORS as soon as the thread starts.
            this.AuthStatus = AuthStatus.OK;

            var webAuth = new WebAuth(AppConfig.AuthUri);
            // Repeats every ActivateInterval seconds: for example, 300 gives a 300000 ms wait.
            // Once WaitSyncEvent returns false, a single call with deactivate true runs and its
            // result is not stored.
            while (WaitSyncEvent(ActivationData.ActivateInterval * 1000)) {
                this.AuthStatus = Activate(webAuth, false);
            }
            Activate(webAuth, true);
        }

        /// <summary>
        /// Blocks on the async call. UnauthorizedException supplies its own status and any other
        /// error becomes Fail, so failures here do not end the loop.
        /// </summary>
        AuthStatus Activate(WebAuth webAuth, bool deactivate) {
            try {
                return webAuth.Activate(Account, ActivationData.ActiveToken, deactivate).GetAwaiter().GetResult();
            } catch (Exception err) {
                IO.Loggers.AppLog.Error(err);
                if (err is UnauthorizedException ue) {
                    return ue.AuthStatus;
                } else {
                    return AuthStatus.Fail;
                }
            }
        }
    }
}

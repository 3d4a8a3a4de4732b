/*
 * Serves the WebLicense window-message protocol for local client processes, answering
 * registration, unregistration, parameter, status and user-data requests through Message.Result.
 * Clients live in clientInfoMap by id and must keep polling the status, because AliveTimer drops
 * any that stay silent for 30 seconds. The main form closes when no client registers within a
 * minute or when the last client is gone. The first registration launches Startup, and
 * ActivationWorker events feed ServerStatus and the tray icon.
 */
using DioVISTAMgrLib.Configurations;
using static DioVISTAMgrLib.IO.Loggers;
using DioVISTAMgrLib.Tasks;
using DioVISTAMgrLib.Utilities;
using dormeTix.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.MemoryMappedFiles;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DioVISTAMgrLib.Auths {
    internal sealed partial class ClientMgr : IDisposable {
        private uint clientId = 0;
        private readonly Dictionary<uint, ClientInfo> clientInfoMap = new();
        /// <summary>
        /// Makes Startup run only for the first registration in the process's life, even if clients
        /// later come and go.
        /// </summary>
        private bool isFirstClient = true;

        private AppConfigurationSection AppConfig { get; }
        private Form MainForm { get; }

        private uint ServerStatus {
            get => _serverStatus;
            set {
                lock (_lockObj) {
                    // Once the stopping status WLERR_SHUTTING_DOWN is set, later worker updates
                    // cannot overwrite it.
                    if (_serverStatus != WebLicenseApi.WLERR_SHUTTING_DOWN) {
                        _serverStatus = value;
                    }
                }
            }
        }
        private uint _serverStatus = WebLicenseApi.WLERR_NOT_STARTED;
        private readonly object _lockObj = new();

        private Account Account { get; set; } = Account.Load();

        /// <summary>
        /// Fires once a minute until the first registration disables it; each tick closes the form
        /// only if no client is registered.
        /// </summary>
        private System.Windows.Forms.Timer StartupTimer { get; } = new() { Interval = 60000, Enabled = true };
        private System.Windows.Forms.Timer AliveTimer { get; } = new() { Interval = 10000, Enabled = true };
        private static readonly Icon NormalIcon = Properties.Resources.DioVISTA;
        private static readonly Icon DimmedIcon = Properties.Resources.DimmedDioVISTA;
        private NotifyIcon TaskTrayIcon { get; } = new NotifyIcon() { Visible = false, };
        private ActivationData? ActivationData { get; set; } = null;
        private MemoryMappedFile? MemoryMappedFile { get; set; } = null;

        private ActivationWorker? ActivationWorker { get; set; } = null;


        public ClientMgr(Form mainForm, AppConfigurationSection appConfig) {
            this.MainForm = mainForm;
            this.AppConfig = appConfig;

            TaskTrayIcon.Icon = NormalIcon;

            StartupTimer.Tick += StartupTimer_Tick;
            AliveTimer.Tick += AliveTimer_Tick;
        }

        /// <summary>
        /// Does not stop the activation worker; StopProcess does that.
        /// </summary>
        public void Dispose() {
            StartupTimer.Dispose();
            AliveTimer.Dispose();
            TaskTrayIcon.Dispose();
            MemoryMappedFile?.Dispose();
        }

        public void StopProcess() {
            StopActivationWorker();
        }

        /// <summary>
        /// WebLicense 通信メッセージを処理します
        /// </summary>
        public void HandleWebLicense(ref Message m) {
            // The low word selects the command, and LParam carries the client id, or the version
            // when registering. The high word carries the edition or the status cookie. Unknown
            // commands return zero.
            m.Result = WebLicenseApi.LOWORD(m.WParam) switch {
                WebLicenseApi.WLCMD_REGISTER => (IntPtr)RegisterClient((uint)m.LParam, WebLicenseApi.HIWORD(m.WParam)),
                WebLicenseApi.WLCMD_UNREGISTER => (IntPtr)UnregisterClient((uint)m.LParam),
                WebLicenseApi.WLCMD_GET_PARAMS => (IntPtr)GetParams((uint)m.LParam),
                WebLicenseApi.WLCMD_GET_STATUS => (IntPtr)GetServerStatus((uint)m.LParam, WebLicenseApi.HIWORD(m.WParam)),
                WebLicenseApi.WLCMD_GET_USER_DATA => GetUserData((uint)m.LParam),
                _ => IntPtr.Zero,
            };
        }

        /// <summary>
        /// Returns null without contacting the server when no account or saved token exists, and
        /// also on any error.
        /// </summary>
        private async Task<ActivationData?> RetrieveActivationData(Product product) {
            if (Account.IsEmpty || !Account.HasActiveToken) {
                AppLog.Info("No saved account");
                return null;
            }

            try {
                var webAuth = new WebAuth(AppConfig.AuthUri);
                return await webAuth.Auth(Account, product, WebLicenseLib.Auths.InteractiveMode.Non);
            } catch (Exception err) {
                AppLog.Error(err);
            }
            return null;
        }

        static MemoryMappedFile? CreateUserData(string licenseKey, string emailAddress, ActivationData activationData) {
            // MapData of WLMAX_MAP_DATA_PATH characters or more is not shared; clients then get a
            // zero handle.
            if (activationData.MapData.Length >= WebLicenseApi.WLMAX_MAP_DATA_PATH) {
                return null;
            }
            try {
                var userData = new WebLicenseApi.UserData(licenseKey, emailAddress, activationData.MapData, activationData.Expire);
                // Unnamed mapping of fixed size UserData.Size bytes, which UserData.Write must fit;
                // clients receive its handle value.
                var mm = MemoryMappedFile.CreateNew(null, WebLicenseApi.UserData.Size);
                // The accessor is released after writing, while the mapping is returned open.
                using (var stream = mm.CreateViewAccessor()) {
                    userData.Write(stream);
                    return mm;
                }
            } catch (Exception err) {
                AppLog.Error(err);
                return null;
            }
        }

        /// <summary>
        /// Checked again when it runs, so a client that registered after the close was scheduled
        /// keeps the process alive.
        /// </summary>
        private void Shutdown() {
            if (clientInfoMap.Count == 0) {
                MainForm.Close();
            }
        }

        private void StartupTimer_Tick(object? sender, EventArgs e) {
            AppLog.Warning("Startup timer expired");
            Shutdown();
        }

        private void AliveTimer_Tick(object? sender, EventArgs e) {
            PurgeDeadClients(false);
        }

        /// <summary>
        /// Once StopActivationWorker detaches the worker, late events are ignored; the ServerStatus
        /// setter also guards WLERR_SHUTTING_DOWN.
        /// </summary>
        private void ActivationWorker_ServerStatusChanged(object? sender, EventArgs e) {
            var worker = this.ActivationWorker;
            if (worker != null) {
                this.ServerStatus = worker.ServerStatus;
            }
        }

        private void ActivationWorker_AuthStatusChanged(object? sender, EventArgs e) {
            var worker = this.ActivationWorker;
            if (worker == null) {
                return;
            }
            // Tray updates are posted to the UI thread. An empty message restores the normal icon
            // and app name, but only if the icon is already showing. Any other message shows the
            // dimmed icon and an error balloon for 1000 ms.
            MainForm.BeginInvoke(new Action(() => {
                var text = WebAuth.GetMessageText(worker.AuthStatus);
                if (string.IsNullOrEmpty(text)) {
                    if (TaskTrayIcon.Visible) {
                        TaskTrayIcon.Text = Truncate(Properties.Resources.AppName, 127);
                        TaskTrayIcon.Icon = NormalIcon;
                    }
                } else {
                    TaskTrayIcon.Text = Truncate(text, 127);
                    TaskTrayIcon.Icon = DimmedIcon;
                    TaskTrayIcon.Visible = true;
                    TaskTrayIcon.ShowBalloonTip(1000, Truncate(Properties.Resources.AppName, 63), Truncate(text, 255), ToolTipIcon.Error);
                }
            }));
        }

        /// <summary>
        /// Example: a 200-character text with size 127 keeps its first 127 characters, and shorter
        /// text is returned as is.
        /// </summary>
        static string Truncate(string s, int size) {
            return s.Length > size ? s.Substring(0, size) : s;
        }

        private void StopActivationWorker() {
            var worker = ActivationWorker;
            if (worker == null) {
                return;
            }
            // Detached before stopping so the status handlers drop events raised while the thread
            // winds down.
            ActivationWorker = null;
            ServerStatus = WebLicenseApi.WLERR_SHUTTING_DOWN;
            const int Milliseconds = 60000;
            // Waits up to 60 seconds; a timeout is only logged.
            if (!worker.Stop(true, Milliseconds)) {
                AppLog.Error("Wait thread timeout");
            }
        }

        private uint RegisterClient(uint version, ushort edition) {
            // Any registration cancels the startup shutdown for good.
            StartupTimer.Enabled = false;

            // A stopping worker refuses new clients before any id is assigned.
            if (ActivationWorker?.IsTerminating == true) {
                return WebLicenseApi.WLERR_SHUTTING_DOWN;
            }

            // Advances within WLERR_ID_MASK, skipping 0 and ids still in use, so each live
            // client's id is unique and non-zero.
            do {
                clientId = (clientId + 1) & WebLicenseApi.WLERR_ID_MASK;
            } while (clientId == 0 || clientInfoMap.ContainsKey(clientId));

            // A new client gets a full 30 seconds before AliveTimer can count it dead.
            var ci = new ClientInfo() { LastTick = EnvironmentEx.TickCount64 };
            clientInfoMap[clientId] = ci;
            if (isFirstClient) {
                isFirstClient = false;
                // Fire-and-forget; the product comes from the first client's version and edition.
                Startup(new Product(version, edition)).Forget();
            }
            AppLog.Info($"Register client {clientId}");
            return clientId;
        }

        private uint UnregisterClient(uint id) {
            if (!clientInfoMap.Remove(id)) {
                AppLog.Warning($"Unregister {id} not found");
                return WebLicenseApi.WLERR_INVALID_CLIENT;
            }
            AppLog.Info($"Unregister client {id}");
            // Passing true lets the purge run on an empty map, so removing the last client
            // schedules shutdown.
            PurgeDeadClients(true);
            return WebLicenseApi.WLERR_NO_ERRORS;
        }

        private void PurgeDeadClients(bool mayEmpty) {
            // With mayEmpty false, an empty map is left alone, so AliveTimer never triggers
            // shutdown before the first registration.
            if (mayEmpty || clientInfoMap.Count > 0) {
                // Example: now 131000 ms gives limit 101000, so a client last seen at 100000 is
                // removed and one seen at 101000 is kept.
                long limit = EnvironmentEx.TickCount64 - 30 * 1000;
                clientInfoMap.RemoveAll(kv => {
                    if (kv.Value.LastTick < limit) {
                        AppLog.Warning($"Client {kv.Key} dead");
                        return true;
                    }
                    return false;
                });
                if (clientInfoMap.Count == 0) {
                    MainForm.BeginInvoke(new Action(() => {
                        Shutdown();
                    }));
                }
            }
        }

        private uint GetServerStatus(uint id, ushort cookie) {
            if (!clientInfoMap.TryGetValue(id, out var ci)) {
                AppLog.Warning($"GetStatus {id} not found");
                return WebLicenseApi.WLERR_INVALID_CLIENT;
            }
            // Status queries are the heartbeat that keeps a client alive.
            ci.LastTick = EnvironmentEx.TickCount64;
            return WebLicenseApi.EncodeWLERR(ServerStatus, cookie);
        }

        private uint GetParams(uint id) {
            if (!clientInfoMap.ContainsKey(id)) {
                AppLog.Warning($"GetParams {id} not found");
                return WebLicenseApi.WLERR_INVALID_CLIENT;
            }
            // Until activation data exists, the client gets WLERR_NOT_AUTHORIZED.
            if (ActivationData == null) {
                return WebLicenseApi.WLERR_NOT_AUTHORIZED;
            }

            // Each grace period is clamped to 0..0x7fff before packing: for example, 40000 becomes
            // 32767 and -5 becomes 0.
            return WebLicenseApi.MAKELONG(
                (ushort)dormeTix.Core.MathEx.Clamp(ActivationData.GracePeriodForActivationFailure, 0, 0x7fff),
                (ushort)dormeTix.Core.MathEx.Clamp(ActivationData.GracePeriodForAuthorizationFailure, 0, 0x7fff));
        }

        private IntPtr GetUserData(uint id) {
            if (!clientInfoMap.ContainsKey(id)) {
                AppLog.Warning($"GetMapDataPath {id} not found");
                return IntPtr.Zero;
            }
            if (MemoryMappedFile == null) {
                return IntPtr.Zero;
            }
            // Returns the raw handle value of the shared mapping; zero means an unknown client or
            // no mapping.
            return MemoryMappedFile.SafeMemoryMappedFileHandle.DangerousGetHandle();
        }
    }
}

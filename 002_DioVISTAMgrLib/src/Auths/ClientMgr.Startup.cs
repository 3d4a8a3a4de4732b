/*
 * Runs licence authentication at start-up for ClientMgr. It first resolves the user's object id.
 * It then gets activation data from the saved account or through AuthDialog, saves the account and
 * stores the result of CreateUserData. Finally it hands the data to an ActivationWorker whose
 * events report later status. Every failure, cancel included, goes through StartupFailed, which
 * sets ServerStatus and shows the reason on the tray icon.
 */
using DioVISTAMgrLib.Forms;
using DioVISTAMgrLib.Utilities;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DioVISTAMgrLib.IO.Loggers;

namespace DioVISTAMgrLib.Auths {
    internal sealed partial class ClientMgr {
        /// <summary>
        /// Authenticates the licence for the first client's product on the UI thread: the user's
        /// identity (configured oid/email, else MSAL sign-in), then the saved account silently,
        /// else the licence-key dialog. On success the activation worker keeps the licence active;
        /// on cancel or failure the status says so and the tray icon shows why.
        /// </summary>
        private async Task Startup(Product product) {
            // StartupFailed overwrites this on each failure path; the success path leaves it
            // unchanged here.
            ServerStatus = WebLicenseApi.WLERR_AUTHORIZING;
            try {
                // Awaited first, so a failure here lands in the general catch as an internal
                // error.
                await WebAuth.Initialize(MainForm, AppConfig.AuthUri);

                var objectId = AppConfig.ObjectId;
                var mailAddress = AppConfig.MailAddress;
                // A configured object id skips sign-in entirely, and the configured mail address
                // is then used as it is, possibly null.
                if (string.IsNullOrEmpty(objectId)) {
                    // Silent sign-in comes first; the interactive one runs only when it returns
                    // null.
                    var idTokenInfo = await Identity.SignInSilent(MainForm) ?? await Identity.SignIn(MainForm);
                    if (idTokenInfo == null) {
                        StartupFailed(WebLicenseApi.WLERR_NOT_AUTHORIZED, Properties.Resources.UnknownUser);
                        return;
                    }
                    objectId = idTokenInfo.ObjectId;
                    mailAddress = idTokenInfo.MailAddress;
                }
                // Set before RetrieveActivationData, which runs against this account.
                Account.UpdateObjectId(objectId);

                var activationData = await RetrieveActivationData(product);
                if (activationData == null) {
                    using var dialog = new AuthDialog(AppConfig, product) { Account = Account };
                    // An OK result with null activation data counts as a cancel.
                    if (await dialog.ShowDialogAsync(MainForm) != DialogResult.OK || dialog.ActivationData == null) {
                        StartupFailed(WebLicenseApi.WLERR_NOT_AUTHORIZED, Properties.Resources.UserCancelled);
                        return;
                    }
                    activationData = dialog.ActivationData;
                    // The dialog's account replaces the current one, so the token and Save below
                    // apply to it.
                    Account = dialog.Account;
                }

                Account.ActiveToken = activationData.ActiveToken;
                Account.Save();
                ActivationData = activationData;
                // LicenseKey is asserted non-null here, and a missing mail address is passed as an
                // empty string.
                MemoryMappedFile = CreateUserData(Account.LicenseKey!, mailAddress ?? string.Empty, activationData);

                var worker = new ActivationWorker(AppConfig, Account, activationData);
                // Handlers are attached before Start, so events raised from Start onward reach
                // them.
                worker.ServerStatusChanged += ActivationWorker_ServerStatusChanged;
                worker.AuthStatusChanged += ActivationWorker_AuthStatusChanged;
                ActivationWorker = worker;
                worker.Start();
            } catch (UserCancelledException) {
                StartupFailed(WebLicenseApi.WLERR_NOT_AUTHORIZED, Properties.Resources.UserCancelled);
            } catch (Exception err) {
                AppLog.Error(err);
                StartupFailed(WebLicenseApi.WLERR_INTERNAL_ERROR, Properties.Resources.AuthenticationErrorOccured);
            }
        }

        /// <summary>
        /// Logs a warning, not an error. The tray shows the dimmed icon and an error balloon with a
        /// 1000 ms timeout, and each text is cut to its limit first.
        /// </summary>
        private void StartupFailed(uint serverStatus, string text) {
            AppLog.Warning($"Startup failed: {text}");
            ServerStatus = serverStatus;
            TaskTrayIcon.Text = Truncate(text, 127);
            TaskTrayIcon.Icon = DimmedIcon;
            TaskTrayIcon.Visible = true;
            TaskTrayIcon.ShowBalloonTip(1000, Truncate(Properties.Resources.AppName, 63), Truncate(text, 255), ToolTipIcon.Error);
        }
    }
}

/*
 * Shows a modal dialog that collects a license key, offering earlier keys as drop-down choices.
 * When OK is clicked it runs web authentication behind a progress scope to get ActivationData. The
 * Account setter loads the combo box from the given account, and the getter writes the trimmed
 * combo text back into the held account. On success the dialog returns OK and closes. Any
 * exception is shown as a warning, when it has a message, and logged, and the dialog stays open
 * for another try.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

using DioVISTAMgrLib.Auths;
using DioVISTAMgrLib.Configurations;
using DioVISTAMgrLib.Forms.Progress;
using DioVISTAMgrLib.Utilities;
using static DioVISTAMgrLib.IO.Loggers;

namespace DioVISTAMgrLib.Forms;

internal partial class AuthDialog : Form
{
    private Account? _account;

    public Account Account
    {
        get 
        { 
            // Creates an Account on first read if none was set, then always overwrites its
            // LicenseKey, so a typed " ABC " is read back as "ABC".
            _account ??= new Account();

            _account.LicenseKey = cmbLicenseKey.Text.Trim();

            return _account;
        }
        set
        {
            // Holds a new Account built from the value rather than the caller's instance.
            _account = new Account(value);

            cmbLicenseKey.Text = value.LicenseKey;
            
            // Clearing first stops history from an earlier assignment piling up; a null history
            // list leaves the drop-down empty.
            cmbLicenseKey.Items.Clear();

            if (value.LicenseKeyHistories != null)
            {
                cmbLicenseKey.Items.AddRange(value.LicenseKeyHistories);
            }
        }
    }

    private AppConfigurationSection AppConfig { get; }
    private Product? Product { get; }
    public ActivationData? ActivationData { get; private set; }

    /// <summary>
    /// Obsolete with error=true, so only the designer can use it; it passes a null config and
    /// product.
    /// </summary>
    [Obsolete("Can be called by designers only", true)]
    public AuthDialog()
        : this(null, null)
    {
    }

    public AuthDialog(AppConfigurationSection? appConfig, Product? product)
    {
        this.InitializeComponent();
        this.AppConfig = appConfig;
        this.Product = product;
        this.Text = Properties.Resources.AppName;
    }

    public async Task<DialogResult> ShowDialogAsync(IWin32Window owner)
    {
        // Yielding returns control to the caller before the modal loop starts. If the form was
        // disposed in the meantime, Cancel is returned instead of showing a disposed form.
        await Task.Yield();

        if (this.IsDisposed)
        {
            return DialogResult.Cancel;
        }

        return this.ShowDialog(owner);
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        NativeMethods.SetForegroundWindow(this.Handle);
    }

    private void BtnOK_Click(object? sender, EventArgs e)
    {
        WebAuth webAuth;

        try
        {
            webAuth = new WebAuth(AppConfig.AuthUri);

            using (var progressScope = new ProgressScope())
            {
                // The message shows while Invoke runs Auth with this dialog as owner, using the
                // mode named DeleteCredentialOnFailure.
                progressScope.MessageText = Properties.Resources.Authenticating;

                // ActivationDataの取得
                ActivationData = progressScope.Invoke<ActivationData>(this, () => webAuth.Auth(this.Account, this.Product, WebLicenseLib.Auths.InteractiveMode.DeleteCredentialOnFailure));
            }

            // Reached only when Auth returned without throwing; setting DialogResult before Close
            // makes ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        catch(Exception ex)
        {
            // An exception with an empty message is only logged, with no message box.
            if (!string.IsNullOrEmpty(ex.Message))
            {
                MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            AppLog.Error(ex);
        }
    }

    private void cmbLicenseKey_TextChanged(object? sender, EventArgs e)
    {
        // OK is enabled only when the combo text holds a non-whitespace character.
        btnOK.Enabled = !string.IsNullOrWhiteSpace(cmbLicenseKey.Text);
    }
}

using System.Windows.Forms;

namespace DioVISTAMgrLib.Forms.Progress;

/// <summary>
/// A small window with a message and a running bar, shown over its owner while a task runs.
/// </summary>
internal sealed class ProgressForm : Form
{
    private readonly Label lblMessage = new() { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
    private readonly ProgressBar progressBar = new() { Dock = DockStyle.Bottom, Style = ProgressBarStyle.Marquee };

    public ProgressForm()
    {
        this.Controls.Add(lblMessage);
        this.Controls.Add(progressBar);
        this.ClientSize = new System.Drawing.Size(320, 90);
        this.Padding = new Padding(12);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.ControlBox = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = Properties.Resources.AppName;
    }

    public string MessageText
    {
        get => lblMessage.Text;
        set => lblMessage.Text = value;
    }

    /// <summary>
    /// True while the task runs: the window cannot be closed until it ends.
    /// </summary>
    public bool IsBusy { get; set; }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        e.Cancel = IsBusy;
        base.OnFormClosing(e);
    }
}

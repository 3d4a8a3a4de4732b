using System.Windows.Forms;

namespace DioVISTAMgrLib.Credentials
{
    /// <summary>
    /// What the credential dialog shows and whom it belongs to.
    /// </summary>
    internal class PromptOption
    {
        public IWin32Window? Owner { get; set; }

        public string? Message { get; set; }

        public string? Caption { get; set; }

        public UIFlag Flags { get; set; }
    }
}

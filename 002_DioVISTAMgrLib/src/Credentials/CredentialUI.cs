/*
 * Shows the Windows credential prompt and returns what the user typed.
 * CredUIPromptForWindowsCredentialsW fills a packed authentication buffer, and
 * CredUnPackAuthenticationBufferW unpacks it into user name, domain and password. The buffer is
 * then freed with CoTaskMem whatever the outcome. A cancel gives null, and any other error becomes
 * a Win32Exception.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace DioVISTAMgrLib.Credentials
{
    /// <summary>
    /// The Windows credential dialog.
    /// </summary>
    internal static class CredentialUI
    {
        private const int ERROR_CANCELLED = 1223;
        /// <summary>
        /// These are the CredUI maximum lengths, and each buffer below gets one more character for
        /// the terminating null.
        /// </summary>
        private const int CREDUI_MAX_USERNAME_LENGTH = 513;
        private const int CREDUI_MAX_DOMAIN_TARGET_LENGTH = 337;
        private const int CREDUI_MAX_PASSWORD_LENGTH = 256;

        /// <summary>
        /// Returns null when the user cancels the dialog.
        /// </summary>
        public static NetworkCredential? Prompt(PromptOption option)
        {
            // cbSize must hold the structure's own size for the native call to accept it, and a
            // missing owner gives a zero parent window.
            var uiInfo = new CREDUI_INFO()
            {
                cbSize = Marshal.SizeOf<CREDUI_INFO>(),
                hwndParent = option.Owner?.Handle ?? IntPtr.Zero,
                pszMessageText = option.Message,
                pszCaptionText = option.Caption,
            };
            // Zero asks for no particular authentication package; the value written back is not
            // used afterwards.
            int authPackage = 0;
            // The save checkbox state is passed in unchecked and ignored on return.
            bool save = false;

            // No input buffer and no previous error are passed, so the dialog starts empty. The
            // function returns its error code directly, which is why this import needs no
            // SetLastError.
            int error = CredUIPromptForWindowsCredentials(ref uiInfo, 0, ref authPackage, IntPtr.Zero, 0, out var authBuffer, out var authBufferSize, ref save, option.Flags);

            if (error == ERROR_CANCELLED)
            {
                return null;
            }

            if (error != 0)
            {
                throw new Win32Exception(error);
            }

            try
            {
                var userName = new StringBuilder(CREDUI_MAX_USERNAME_LENGTH + 1);
                var domainName = new StringBuilder(CREDUI_MAX_DOMAIN_TARGET_LENGTH + 1);
                var password = new StringBuilder(CREDUI_MAX_PASSWORD_LENGTH + 1);
                // The capacities are passed in, and the unpack call rewrites them with the lengths
                // it used.
                int userNameLength = userName.Capacity;
                int domainNameLength = domainName.Capacity;
                int passwordLength = password.Capacity;

                // A false return, for example when a buffer is too small, becomes a Win32Exception
                // built from the last error.
                if (!CredUnPackAuthenticationBuffer(Packing.ProtectedCredentials, authBuffer, authBufferSize, userName, ref userNameLength, domainName, ref domainNameLength, password, ref passwordLength))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                // A generic credential keeps the whole name as typed in the user name.
                return new NetworkCredential(userName.ToString(), password.ToString());
            }
            finally
            {
                // The prompt allocates this buffer with CoTaskMemAlloc, so it is released here
                // even when unpacking throws.
                Marshal.FreeCoTaskMem(authBuffer);
            }
        }

        /// <summary>
        /// Matches the native CREDUI_INFOW layout; hbmBanner stays zero, so the dialog shows no
        /// banner.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CREDUI_INFO
        {
            public int cbSize;
            public IntPtr hwndParent;
            public string? pszMessageText;
            public string? pszCaptionText;
            public IntPtr hbmBanner;
        }

        [DllImport("credui.dll", EntryPoint = "CredUIPromptForWindowsCredentialsW", CharSet = CharSet.Unicode)]
        private static extern int CredUIPromptForWindowsCredentials(ref CREDUI_INFO uiInfo, int authError, ref int authPackage, IntPtr inAuthBuffer, int inAuthBufferSize, out IntPtr outAuthBuffer, out int outAuthBufferSize, ref bool save, UIFlag flags);

        [DllImport("credui.dll", EntryPoint = "CredUnPackAuthenticationBufferW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredUnPackAuthenticationBuffer(Packing flags, IntPtr authBuffer, int authBufferSize, StringBuilder userName, ref int maxUserName, StringBuilder domainName, ref int maxDomainName, StringBuilder password, ref int maxPassword);
    }
}

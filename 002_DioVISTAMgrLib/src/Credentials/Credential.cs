/*
 * Wraps the Win32 credential-store calls CredWriteW, CredReadW and CredFree for one entry keyed by
 * target name and type. Write copies the password into unmanaged memory, builds the native
 * CREDENTIALW layout and frees the copy afterwards. Read returns a managed copy of the stored
 * entry and releases the buffer the system allocated, whether or not the copy succeeds.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace DioVISTAMgrLib.Credentials
{
    /// <summary>
    /// One entry of the Windows credential store. The password is kept as UTF-16 bytes in the
    /// credential blob.
    /// </summary>
    internal class Credential
    {
        /// <summary>
        /// Win32 ERROR_NOT_FOUND, which Read turns into a null result rather than an exception.
        /// </summary>
        private const int ERROR_NOT_FOUND = 1168;

        private readonly string targetName;

        public Credential(string targetName)
        {
            this.targetName = targetName;
        }

        public Flags Flags { get; set; }

        public Type Type { get; set; }

        public DateTime LastWrittenUtc { get; set; }

        public string? Password { get; set; }

        public Persist Persist { get; set; }

        public string? UserName { get; set; }

        /// <summary>
        /// Stores this credential, replacing any of the same target name and type.
        /// </summary>
        public void Write(WriteFlag flags)
        {
            // A null password is written as an empty blob, so Read gives back an empty string, not
            // null.
            var blob = Encoding.Unicode.GetBytes(this.Password ?? string.Empty);
            // Once allocated, this unmanaged copy is freed by the finally block on every path,
            // including a failed CredWrite.
            var blobPointer = Marshal.AllocHGlobal(blob.Length);

            try
            {
                Marshal.Copy(blob, 0, blobPointer, blob.Length);

                // The 64-bit file time is split into the two 32-bit halves of FILETIME; for
                // example, 0x0000000100000002 gives low 2 and high 1.
                long lastWritten = this.LastWrittenUtc.ToFileTimeUtc();
                var credential = new NativeCredential()
                {
                    Flags = this.Flags,
                    Type = this.Type,
                    TargetName = this.targetName,
                    LastWritten = new FILETIME() { dwLowDateTime = (int)lastWritten, dwHighDateTime = (int)(lastWritten >> 32) },
                    CredentialBlobSize = blob.Length,
                    CredentialBlob = blobPointer,
                    Persist = this.Persist,
                    UserName = this.UserName,
                };

                // SetLastError on the import lets GetLastWin32Error report the failure code.
                if (!CredWrite(ref credential, flags))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            finally
            {
                Marshal.FreeHGlobal(blobPointer);
            }
        }

        /// <summary>
        /// Returns null when no credential of this target name and type is stored.
        /// </summary>
        public static Credential? Read(string targetName, Type type)
        {
            // The flags argument of CredReadW is reserved and must be zero.
            if (!CredRead(targetName, type, 0, out var pointer))
            {
                int error = Marshal.GetLastWin32Error();

                if (error == ERROR_NOT_FOUND)
                {
                    return null;
                }

                // Any error other than not-found is raised with its Win32 code.
                throw new Win32Exception(error);
            }

            try
            {
                var credential = Marshal.PtrToStructure<NativeCredential>(pointer);
                // The size is a byte count; a zero size skips the copy and yields an empty
                // password.
                var blob = new byte[credential.CredentialBlobSize];

                if (blob.Length > 0)
                {
                    Marshal.Copy(credential.CredentialBlob, blob, 0, blob.Length);
                }

                // Only the target name, user name and password are carried over. Flags, Type,
                // Persist and LastWrittenUtc keep their default values in the returned object.
                return new Credential(credential.TargetName)
                {
                    Password = Encoding.Unicode.GetString(blob),
                    UserName = credential.UserName,
                };
            }
            finally
            {
                // Releases the buffer CredReadW allocated, after the strings and blob have been
                // copied out of it.
                CredFree(pointer);
            }
        }

        /// <summary>
        /// CREDENTIALW.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NativeCredential
        {
            /// <summary>
            /// Field order and types follow CREDENTIALW, and the sequential layout makes the
            /// marshaller keep this order, so reordering fields breaks the native calls.
            /// </summary>
            public Flags Flags;
            public Type Type;
            public string TargetName;
            public string? Comment;
            public FILETIME LastWritten;
            public int CredentialBlobSize;
            public IntPtr CredentialBlob;
            public Persist Persist;
            /// <summary>
            /// Attributes are not set, so the count stays 0 and the pointer null.
            /// </summary>
            public int AttributeCount;
            public IntPtr Attributes;
            public string? TargetAlias;
            public string? UserName;
        }

        /// <summary>
        /// The Unicode entry points match the CharSet, so strings marshal as UTF-16.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredWrite(ref NativeCredential credential, WriteFlag flags);

        [DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredRead(string targetName, Type type, int flags, out IntPtr credential);

        [DllImport("advapi32.dll", EntryPoint = "CredFree")]
        private static extern void CredFree(IntPtr buffer);
    }
}

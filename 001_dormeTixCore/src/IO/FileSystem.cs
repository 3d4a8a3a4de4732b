using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using dormeTix.Core.Preferences;
using dormeTix.Core.Platforms;
using dormeTix.Core.Properties;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.IO
{
    public static partial class FileSystem
    {
        public static bool Exists(string fileName)
        {
            int errorCode;
            return GetAttributes(fileName, out errorCode) != unchecked((FileAttributes)(-1));
        }

        public static void CheckFileName(string fileName, string paramName)
        {
            if (fileName is null)
                throw new ArgumentNullException(paramName, Resources.ArgumentNullFileName);
            if (fileName.Length == 0)
                throw new ArgumentException(Resources.ArgumentEmptyFileName, paramName);
        }

        private static bool IsRetryTarget(IOException e)
        {
            switch (WindowsAPI.ErrorCodeFromHR(e.HResult))
            {
                case 3:   // ERROR_PATH_NOT_FOUND
                case 21:  // ERROR_NOT_READY
                case 23:  // ERROR_CRC
                case 32:  // ERROR_SHARING_VIOLATION
                case 33:  // ERROR_LOCK_VIOLATION
                case 54:  // ERROR_NETWORK_BUSY
                case 59:  // ERROR_UNEXP_NET_ERR
                case 70:  // ERROR_REQ_NOT_ACCEP
                case 71:  // ERROR_BUSY_DRIVE
                case 72:  // ERROR_NO_NET_OR_BAD_PATH
                case 88:  // ERROR_NET_WRITE_FAULT
                case 108: // ERROR_DRIVE_LOCKED
                case 109: // ERROR_BROCKEN_PIPE
                case 110: // ERROR_OPEN_FAILED
                case 148: // ERROR_NEW_REMOTE_CONNECT
                case 170: // ERROR_LOCK_FAILED
                    return true;

                default:
                    return false;
            }
        }

        internal static bool WrapVerify(Func<bool> checkFunc, IRetrySettings retrySettings)
        {
            if (checkFunc is null)
                throw new ArgumentNullException(nameof(checkFunc));

            var begin = Utility.TickCount;
            for (;;)
            {
                try
                {
                    if (checkFunc())
                        return true;
                }
                catch (Exception e) { Preference.Logger.Error(e, nameof(WrapVerify)); }

                unchecked
                {
                    if (Utility.TickCount - begin >= retrySettings.Timeout)
                    {
                        Preference.Logger.Warning(nameof(WrapVerify) + ": Timeout expired.");
                        return false;
                    }
                    if (retrySettings.IsAborted)
                    {
                        Preference.Logger.Warning(nameof(WrapVerify) + ": Aborted.");
                        return false;
                    }
                }
                var interval = retrySettings.Interval;
#if DEBUG
                Debug.WriteLine(nameof(WrapVerify) + ": Wait " + interval + "[ms]");
#endif
                System.Threading.Thread.Sleep(interval);
            }
        }

        public static string GetTempFileName(string dirName, string prefix = "tmp")
        {
            // 260 = MAX_PATH
            var sb = new StringBuilder(260);
            if (WindowsAPI.GetTempFileName(dirName, prefix, 0, sb) == 0)
                Error.WinIOError(dirName);
            return sb.ToString();
        }

        public static string GetTempDirectoryName(string dirName)
        {
            var tempName = Path.Combine(dirName, DateTime.Now.ToString("yyyyMMddHHmmssfff."));
            int uniqNum = 0;
            for (;;)
            {
                var name = tempName + uniqNum;
                if (WindowsAPI.CreateDirectory(name, IntPtr.Zero))
                    return name;

                var errorCode = Marshal.GetLastWin32Error();
                if (errorCode != 183/*ERROR_ALREADY_EXISTS*/)
                    Error.WinIOError(errorCode, name);

                uniqNum++;
            }
        }

        private static string CanonicalizeSuffix(string suffix)
        {
            if (string.IsNullOrEmpty(suffix))
                return null;
            if (suffix[0] == '.')
                return suffix;
            return "." + suffix;
        }

        public static string GetGuidFileName(string dirName, string suffix = null, int maxCount = 65536)
        {
            suffix = CanonicalizeSuffix(suffix);

            for (;;)
            {
                var name = Path.Combine(dirName, Guid.NewGuid().ToString().ToUpperInvariant());

                if (!string.IsNullOrEmpty(suffix))
                    name += suffix;
                try
                {
                    using (new FileStream(name, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read))
                    {
                        return name;
                    }
                }
                catch (IOException e) when (e.HResult == unchecked((int)0x80070050)/*ERROR_FILE_EXISTS*/)
                {
                }

                if (--maxCount == 0)
                    Error.WinIOError(/*ERROR_DISK_FULL*/80, dirName);
            }
        }

        public static string GetGuidDirectoryName(string dirName, string suffix = null, int maxCount = 65536)
        {
            suffix = CanonicalizeSuffix(suffix);

            for (;;)
            {
                var name = Path.Combine(dirName, Guid.NewGuid().ToString().ToUpperInvariant());
                if (suffix != null)
                    name += suffix;
                if (WindowsAPI.CreateDirectory(name, IntPtr.Zero))
                    return name;
                int lastErrorCode = Marshal.GetLastWin32Error();
                if (lastErrorCode != 183/*ERROR_ALREADY_EXISTS*/)
                    Error.WinIOError(lastErrorCode, name);

                if (--maxCount == 0)
                    Error.WinIOError(/*ERROR_DISK_FULL*/80, dirName);
            }
        }

        public static string GetSpecialFolder(Environment.SpecialFolder folder, bool addSepChar = true)
        {
            var dir = Environment.GetFolderPath(folder);
            if (addSepChar)
            {
                if (string.IsNullOrEmpty(dir))
                    return dir;

                return AppendSepChar(dir);
            }
            else
            {
                return RemoveTrailSepChars(dir);
            }
        }

        public static string GetDirectoryName(string path)
        {
            var dir = Path.GetDirectoryName(path);
            if (dir is null)
                return !string.IsNullOrEmpty(path) ? path : Directory.GetCurrentDirectory();
            return dir;
        }

        public static FileAttributes GetFileAttributes(string fileName)
        {
            int errorCode;
            var attr = GetAttributes(fileName, out errorCode);
            if (attr == unchecked((FileAttributes)(-1)))
                Error.WinIOError(errorCode, fileName);
            return attr;
        }

        public static bool GetFileAttributes(string fileName, out FileAttributes attributes)
        {
            int errorCode;
            attributes = GetAttributes(fileName, out errorCode);
            return attributes != unchecked((FileAttributes)(-1));
        }

        private static FileAttributes GetAttributes(string fileName, out int errorCode)
        {
            bool errorModeChanged;
            ErrorModes lastThreadErrorMode;
            errorModeChanged = WindowsAPI.SetThreadErrorMode(ErrorModes.SEM_FAILCRITICALERRORS, out lastThreadErrorMode);
            try
            {
                var attr = WindowsAPI.GetFileAttributes(fileName);
                if (attr != unchecked((FileAttributes)(-1)))
                {
                    errorCode = 0;
                    return attr;
                }
                errorCode = Marshal.GetLastWin32Error();
                switch (errorCode)
                {
                    case 2:     // ERROR_FILE_NOT_FOUND
                    case 3:     // ERROR_PATH_NOT_FOUND
                    case 6:     // ERROR_INVALID_HANDLE
                    case 21:    // ERROR_NOT_READY
                    case 53:    // ERROR_BAD_NETPATH
                    case 65:    // ERROR_NETWORK_ACCESS_DENIED
                    case 67:    // ERROR_BAD_NET_NAME
                    case 87:    // ERROR_INVALID_PARAMETER
                    case 123:   // ERROR_INVALID_NAME
                    case 161:   // ERROR_BAD_PATHNAME
                    case 206:   // ERROR_FILENAME_EXCED_RANGE
                    case 1231:  // ERROR_NETWORK_UNREACHABLE
                        return unchecked((FileAttributes)(-1));

                    default:
                        fileName = RemoveTrailSepChars(fileName);
                        IntPtr hFind;
                        WIN32_FIND_DATA wfd;
                        hFind = WindowsAPI.FindFirstFileEx(fileName, FINDEX_INFO_LEVELS.FindExInfoBasic, out wfd, FINDEX_SEARCH_OPS.FindExSearchNameMatch, IntPtr.Zero, 0);
                        if (hFind != WindowsAPI.INVALID_HANDLE_VALUE)
                        {
                            WindowsAPI.FindClose(hFind);
                            errorCode = 0;
                            return (FileAttributes)wfd.dwFileAttributes;
                        }
                        errorCode = Marshal.GetLastWin32Error();
                        return unchecked((FileAttributes)(-1));
                }
            }
            finally
            {
                if (errorModeChanged)
                {
                    ErrorModes dummy;
                    WindowsAPI.SetThreadErrorMode(lastThreadErrorMode, out dummy);
                }
            }
        }

        public static string ToBackslash(string path)
        {
            return path.Replace('/', '\\');
        }

        public static string ToSlash(string path)
        {
            return path.Replace('\\', '/');
        }

        public static bool IsSepChar(char c)
        {
            return c == '\\' || c == '/';
        }

        public static bool IsExtSepChar(char c)
        {
            return c == '/' || c == '\\' || c == ':';
        }

        public static string AppendSepChar(string s, char sep = '\\')
        {
            var len = s.Length;
            if (len > 0 && IsSepChar(s[len - 1]))
            {
                if (len == 1 || !IsSepChar(s[len - 2]))
                    return s;
            }
            s = RemoveTrailSepChars(s);
            return s + sep;
        }

        public static string RemoveTrailSepChars(string s)
        {
            int k;
            var n = s.Length;
            for (k = n; k > 0 && IsSepChar(s[k - 1]); k--)
                ;
            if (k < n)
                s = s.Substring(0, k);
            return s;
        }

        public static int FindSepChar(string s, int n = 0)
        {
            for (int len = s.Length; n < len; n++)
            {
                if (IsSepChar(s[n]))
                    return n;
            }
            return -1;
        }

        public static int FindLastSepChar(string s)
        {
            for (int n=s.Length-1; n >= 0; n--)
            {
                if (IsSepChar(s[n]))
                    return n;
            }
            return -1;
        }

        public static bool IsDirectory(string path)
        {
            FileAttributes attr;
            return
                GetFileAttributes(path, out attr) &&
                (attr & FileAttributes.Directory) != 0;
        }

        public static bool IsAbsolute(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            char c = path[0];
            if (IsSepChar(c))
                return true;
            return (path.Length >= 2 && path[1] == ':' && StringUtility.IsAsciiAlpha(c));
        }

        public static string GetRelativePath(string relativeTo, string path)
        {
            relativeTo = ToBackslash(relativeTo);
            path = ToBackslash(path);
            try
            {
                var relativeToAttribute = IsDirectory(relativeTo) ? FileAttributes.Directory : FileAttributes.Normal;
                var pathAttribute = IsDirectory(path) ? FileAttributes.Directory : FileAttributes.Normal;
                var sb = new StringBuilder(260);
                if (WindowsAPI.PathRelativePathTo(sb, relativeTo, relativeToAttribute, path, pathAttribute))
                    return sb.ToString();
            }
            catch (Exception)
            {
            }
            return path;
        }

        private static void InternalMove(string sourceFileName, string destFileName, MoveFileFlags flags, IRetrySettings retrySettings)
        {
            CheckFileName(sourceFileName, nameof(sourceFileName));
            CheckFileName(destFileName, nameof(destFileName));

            sourceFileName = Path.GetFullPath(sourceFileName);
            destFileName = Path.GetFullPath(destFileName);

            if (!Exists(sourceFileName))
                Error.WinIOError(sourceFileName);

            WrapFileOperation(() =>
            {
                // Invoke native API
                if (!WindowsAPI.MoveFileEx(sourceFileName, destFileName, (dormeTix.Core.Platforms.MoveFileFlags)(flags & ~MoveFileFlags.NoVerifyCompletion)))
                    Error.WinIOError(sourceFileName + ": " + destFileName);

                // A rename that only changes letter case leaves the source name in place on a
                // case-insensitive file system, so it is not waited for.
                if ((flags & (MoveFileFlags.DelayUntilReboot|MoveFileFlags.NoVerifyCompletion)) == 0 &&
                    !string.Equals(sourceFileName, destFileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!WrapVerify(() => !Exists(sourceFileName), retrySettings))
                        throw new IOException(string.Format(Resources.MoveFileIncomplete, sourceFileName));
                }
                return true;        // dummy for WrapFileOperation<>
            }, retrySettings, sourceFileName, destFileName);
        }

        public static void Move(string sourceFileName, string destFileName, MoveFileFlags flags = MoveFileFlags.None)
        {
            Move(sourceFileName, destFileName, flags, Preference.FileSystemRetrySettings);
        }

        public static void Move(string sourceFileName, string destFileName, MoveFileFlags flags, IRetrySettings retrySettings)
        {
            try
            {
                InternalMove(sourceFileName, destFileName, flags, retrySettings);
            }
            catch (UnauthorizedAccessException e)
            {
                if (WindowsAPI.ErrorCodeFromHR(e.HResult) != WindowsAPI.ERROR_ACCESS_DENIED)
                    throw;

                if (!IsDirectory(sourceFileName))
                    throw;

                MoveTree(new DirectoryInfo(sourceFileName), destFileName, flags, retrySettings);
            }
        }

        private static void MoveTree(DirectoryInfo sourceDirectoryInfo, string destDirectoryName, MoveFileFlags flags, IRetrySettings retrySettings)
        {
            CreateDirectoryAtomic(destDirectoryName);

            foreach (var e in sourceDirectoryInfo.GetFileSystemInfos())
            {
                if (e.Name == "." || e.Name == "..")
                    continue;

                var newPath = Path.Combine(destDirectoryName, e.Name);
                if ((e.Attributes & FileAttributes.Directory) != 0)
                {
                    // Recursive!
                    MoveTree((DirectoryInfo)e, newPath, flags, retrySettings);
                }
                else
                {
                    InternalMove(e.FullName, newPath, flags, retrySettings);
                }
            }
            DeleteDirectory(sourceDirectoryInfo.FullName, false, (FileOperationOption)flags & FileOperationOption.NoVerifyCompletion, retrySettings);
        }

        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            Copy(sourceFileName, destFileName, overwrite, Preference.FileSystemRetrySettings);
        }

        public static void Copy(string sourceFileName, string destFileName, bool overwrite, IRetrySettings retrySettings)
        {
            WrapFileOperation(() =>
            {
                File.Copy(sourceFileName, destFileName, overwrite);
                return true;      // dummy for WrapFileOperation<>
            }, retrySettings, sourceFileName, destFileName);
        }

        public static void CreateDirectoryAtomic(string path)
        {
            if (!WindowsAPI.CreateDirectory(path, IntPtr.Zero))
                Error.WinIOError(path);
        }

        public static void CreateDirectory(string path)
        {
            CreateDirectory(path, Preference.FileSystemRetrySettings);
        }

        public static void CreateDirectory(string path, IRetrySettings retrySettings)
        {
            WrapFileOperation(() =>
            {
                Directory.CreateDirectory(path);
                return true;
            }, retrySettings);
        }

        public static void DeleteDirectory(string path, bool recursive, FileOperationOption options = FileOperationOption.None)
        {
            DeleteDirectory(path, recursive, options, Preference.FileSystemRetrySettings);
        }

        public static void DeleteDirectory(string path, bool recursive, FileOperationOption options, IRetrySettings retrySettings)
        {
            WrapFileOperation(() =>
            {
                Directory.Delete(path, recursive);
                if ((options & FileOperationOption.NoVerifyCompletion) == 0)
                {
                    if (!WrapVerify(() => !Directory.Exists(path), retrySettings))
                        throw new IOException(string.Format(Resources.DeleteDirectoryIncomplete, path));
                }
                return true;       // dummy for WrapFileOperation<>
            }, retrySettings, path);
        }

        public static void Delete(string fileName, FileOperationOption options = FileOperationOption.None)
        {
            Delete(fileName, options, Preference.FileSystemRetrySettings);
        }

        public static void Delete(string fileName, FileOperationOption options, IRetrySettings retrySettings)
        {
            WrapFileOperation(() =>
            {
                File.Delete(fileName);
                if ((options & FileOperationOption.NoVerifyCompletion) == 0)
                {
                    if (!WrapVerify(() => !File.Exists(fileName), retrySettings))
                        throw new IOException(string.Format(Resources.DeleteFileIncomplete, fileName));
                }
                return true;      // dummy for WrapFileOperation<>
            }, retrySettings, fileName);
        }

        public static bool DeleteQuietly(string fileName, FileOperationOption options = FileOperationOption.None)
        {
            return DeleteQuietly(fileName, options, Preference.FileSystemRetrySettings);
        }

        public static bool DeleteQuietly(string fileName, FileOperationOption options, IRetrySettings retrySettings)
        {
            try
            {
                Delete(fileName, options, retrySettings);
                return true;
            }
            catch (Exception e)
            {
                Preference.Logger.Warning(Resources.DeleteFileFailed, fileName, e.Message);
                return false;
            }
        }

        public static bool MoveQuietly(string sourceFileName, string destFileName, MoveFileFlags flags = MoveFileFlags.None)
        {
            return MoveQuietly(sourceFileName, destFileName, flags, Preference.FileSystemRetrySettings);
        }

        public static bool MoveQuietly(string sourceFileName, string destFileName, MoveFileFlags flags, IRetrySettings retrySettings)
        {
            try
            {
                Move(sourceFileName, destFileName, flags, retrySettings);
                return true;
            }
            catch (Exception e)
            {
                Preference.Logger.Warning(Resources.MoveFileFailed, sourceFileName, destFileName, e.Message);
                return false;
            }
        }

        public static bool CreateDirectoryQuietly(string path)
        {
            return CreateDirectoryQuietly(path, Preference.FileSystemRetrySettings);
        }

        public static bool CreateDirectoryQuietly(string path, IRetrySettings retrySettings)
        {
            try
            {
                CreateDirectory(path, retrySettings);
                return true;
            }
            catch (Exception e)
            {
                Preference.Logger.Warning(Resources.CreateDirectoryFailed, path, e.Message);
                return false;
            }
        }

        public static FileStream CreateFileStream(
            string fileName, FileMode mode, FileAccess access, FileShare share, int bufferSize = 4096, FileOptions options = FileOptions.SequentialScan)
        {
            return
                CreateFileStream(fileName, mode, access, share, Preference.FileSystemRetrySettings, bufferSize, options);
        }

        public static FileStream CreateFileStream(
            string fileName, FileMode mode, FileAccess access, FileShare share, 
            IRetrySettings retrySettings, int bufferSize = 4096, FileOptions options = FileOptions.SequentialScan)
        {
            return WrapFileOperation(() => new FileStream(fileName, mode, access, share, bufferSize, options), retrySettings, fileName);
        }

        private static readonly char[] wildChars = new char[] { '*', '?' };

        private static string[] ExpandWildcardInternal(string path)
        {
            try
            {
                if (path.IndexOfAny(wildChars) < 0)
                    return null;

                var dirName = Path.GetDirectoryName(path);
                if (dirName is null || dirName.IndexOfAny(wildChars) >= 0)
                    return null;

                var fileName = Path.GetFileName(path);
                if (fileName.Length == 0)
                    return null;

                if (dirName.Length != 0)
                {
                    return Directory.GetFileSystemEntries(dirName, fileName);
                }
                else
                {
                    var entries = Directory.GetFileSystemEntries(".", fileName);
                    for (int i = 0; i < entries.Length; i++)
                    {
                        if (entries[i].StartsWith(@".\"))
                            entries[i] = entries[i].Substring(".\\".Length);
                    }
                    return entries;
                }
            }
            catch
            {
                return null;
            }
        }

        public static string[] ExpandWildcard(string path)
        {
            var paths = ExpandWildcardInternal(path);
            return paths ?? new string[] { path };
        }

        public static string EscapeCommandLineArg(string s)
        {
            var sb = new StringBuilder();
            sb.Append('\"');
            unsafe
            {
                fixed (char* ps = s)
                {
                    for (char* p = ps; *p != '\0'; p++)
                    {
                        var n = 0;
                        for (;;)
                        {
                            var c = p[0];
                            if (c != '\\')
                                break;
                            p++;
                            n++;
                        }
                        if (p[0] == '\"')
                            n = n * 2 + 1;
                        else if (p[0] == '\0')
                            n = n * 2;
                        if (n > 0)
                            sb.Append('\\', n);
                        if (p[0] == '\0')
                            break;
                        sb.Append(p[0]);
                    }
                }
            }
            sb.Append('\"');
            return sb.ToString();
        }

// Copy fileds of Directory tree -- START

        internal class AbortException : Exception
        {
            public AbortException() : base()
            {
            }
        }

        public static bool CopyDirectory(string source, string dest, CopyDirectoryFlags flags = CopyDirectoryFlags.None, Predicate<string> fileCopyPredicate = null)
        {
            try
            {
                CopyDirectory1(source, dest, flags, fileCopyPredicate);
                return true;
            }
            catch (AbortException)
            {
                Preference.Logger.Warning("ディレクトリのコピーを中断しました。 \"{0}\" -> \"{1}\"", source, dest);
                return false;
            }
            catch (Exception e)
            {
                Preference.Logger.Warning("ディレクトリのコピーに失敗しました。 \"{0}\" -> \"{1}\" : {2}", source, dest, e.Message);
                return false;
            }
        }

        private static void CopyDirectory1(string source, string dest, CopyDirectoryFlags flags, Predicate<string> fileCopyPredicate)
        {
            if (!Exists(source))
            {
                throw new ArgumentException(string.Format(Resources.FileNotFound, source), source);
            }

            if (!Exists(dest))
            {
                Directory.CreateDirectory(dest);
            }

            var sourceFiles = Directory.EnumerateFiles(source);
            foreach (var sourceFile in sourceFiles)
            {
                var fileName = Path.GetFileName(sourceFile);
                var destFile = Path.Combine(dest, fileName);

                if ((flags & CopyDirectoryFlags.AfterDeleting) != 0)
                {
                    Delete(destFile, FileOperationOption.None);
                }
                if ((flags & CopyDirectoryFlags.CreateHardlink) != 0)
                {
                    if (Exists(destFile))
                    {
                        if ((flags & CopyDirectoryFlags.OverWrite) == 0)
                            throw new IOException(string.Format("ファイル '{0}' は既に存在します。", destFile));
                        Delete(destFile, FileOperationOption.None);
                    }
                    if (!WindowsAPI.CreateHardLink(destFile, sourceFile, IntPtr.Zero))
                    {
                        int e = Marshal.GetLastWin32Error();
                        throw new IOException(string.Format("ハードリンクの作成に失敗しました。{0} <-> {1} : error={2}", destFile, sourceFile, e));
                    }
                }
                else
                {
                    Copy(sourceFile, destFile, (flags & CopyDirectoryFlags.OverWrite) != 0);
                }

                if (fileCopyPredicate != null && !fileCopyPredicate(sourceFile))
                    throw new AbortException();
            }

            var sourceDirectories = Directory.EnumerateDirectories(source);
            foreach (var sourceDirectory in sourceDirectories)
            {
                var directoryName = Path.GetFileName(sourceDirectory);
                var destSubDir = Path.Combine(dest, directoryName);
                // Recursive!
                CopyDirectory1(sourceDirectory, destSubDir, flags, fileCopyPredicate);
            }
        }

        public static bool ArchiveDirectory(string source, string archiveFilename)
        {
            try
            {
                ZipFile.CreateFromDirectory(source, archiveFilename, CompressionLevel.Fastest, true);
                return true;
            }
            catch (Exception e)
            {
                Preference.Logger.Warning("ディレクトリのアーカイブ化に失敗しました。 \"{0}\" -> \"{1}\" : {2}", source, archiveFilename, e.Message);
                return false;
            }
        }

// Copy fileds of Directory tree -- END

        public static string SafeCombine(string path1, string path2, bool logIfError = false)
        {
            if (path1 is null)
                path1 = string.Empty;
            if (path2 is null)
                path2 = string.Empty;

            try
            {
                return Path.Combine(path1, path2);
            }
            catch (Exception e)
            {
                if (logIfError)
                    Preference.Logger.Error("Combine \"" + path1 + "\", \"" + path2 + "\": " + e.Message);
                return null;
            }
        }

        public static string SafeCombine(string path1, string path2, string path3, bool logIfError = false)
        {
            if (path1 is null)
                path1 = string.Empty;
            if (path2 is null)
                path2 = string.Empty;
            if (path3 is null)
                path3 = string.Empty;

            try
            {
                return Path.Combine(path1, path2, path3);
            }
            catch (Exception e)
            {
                if (logIfError)
                    Preference.Logger.Error("Combine \"" + path1 + "\", \"" + path2 + "\", \"" + path3 + "\": " + e.Message);
                return null;
            }
        }

        public static string SafeCombine(string path1, string path2, string path3, string path4, bool logIfError = false)
        {
            if (path1 is null)
                path1 = string.Empty;
            if (path2 is null)
                path2 = string.Empty;
            if (path3 is null)
                path3 = string.Empty;
            if (path4 is null)
                path4 = string.Empty;

            try
            {
                return Path.Combine(path1, path2, path3, path4);
            }
            catch (Exception e)
            {
                if (logIfError)
                    Preference.Logger.Error("Combine \"" + path1 + "\", \"" + path2 + "\", \"" + path3 + "\", \"" + path4 + "\": " + e.Message);
                return null;
            }
        }
    }
}

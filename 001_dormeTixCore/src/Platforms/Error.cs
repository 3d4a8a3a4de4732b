using System;
using System.Runtime.InteropServices;
using System.IO;

namespace dormeTix.Core.Platforms
{
    internal static class Error
    {

        /// <summary>
        /// 最後に呼び出されたシステムエラーコードに対応するIO例外を生成しスローする。
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException">
        /// 指定されたファイルが見つからない場合。
        /// </exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">
        /// 指定されたディレクトリが見つからない場合。
        /// </exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// オペレーティング システムがエラーを示し、そのエラーには E_ACCESSDENIED が対応する場合。
        /// </exception>
        /// <exception cref="System.IO.PathTooLongException">
        /// システムエラーコードがファイル名またはパスの長さのエラーを示す場合。
        /// </exception>
        /// <exception cref="System.IO.DriveNotFoundException">
        /// システムエラーコードがデバイスまたはドライブの存在に関わるエラーを示す場合。
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// システムエラーコードが他のすべてのエラーを示す場合。
        /// </exception>
        public static void WinIOError()
        {
            // GetLastWin32Error must be read before any other platform call in this path, or a
            // later call can overwrite the code being reported.
            WinIOError(Marshal.GetLastWin32Error(), string.Empty);
        }

        /// <summary>
        /// 最後に呼び出されたシステムエラーコードに対応するIO例外を生成しスローする。
        /// </summary>
        /// <param name="fileName">
        /// エラー原因となったファイル名。
        /// </param>
        /// <exception cref="System.IO.FileNotFoundException">
        /// 指定されたファイルが見つからない場合。
        /// </exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">
        /// 指定されたディレクトリが見つからない場合。
        /// </exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// オペレーティング システムがエラーを示し、そのエラーには E_ACCESSDENIED が対応する場合。
        /// </exception>
        /// <exception cref="System.IO.PathTooLongException">
        /// システムエラーコードがファイル名またはパスの長さのエラーを示す場合。
        /// </exception>
        /// <exception cref="System.IO.DriveNotFoundException">
        /// システムエラーコードがデバイスまたはドライブの存在に関わるエラーを示す場合。
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// システムエラーコードが他のすべてのエラーを示す場合。
        /// </exception>
        public static void WinIOError(string fileName)
        {
            // The error code is captured first, before the message lookup in the shared overload
            // runs any further platform calls.
            WinIOError(Marshal.GetLastWin32Error(), fileName);
        }

        /// <summary>
        /// システムエラーコードに対応するIO例外を生成しスローする。
        /// </summary>
        /// <param name="errorCode">
        /// システムによるエラーコード値。
        /// </param>
        /// <param name="fileName">
        /// エラー原因となったファイル名。
        /// </param>
        /// <exception cref="System.IO.FileNotFoundException">
        /// 指定されたファイルが見つからない場合。
        /// </exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">
        /// 指定されたディレクトリが見つからない場合。
        /// </exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// オペレーティング システムがエラーを示し、そのエラーには E_ACCESSDENIED が対応する場合。
        /// </exception>
        /// <exception cref="System.IO.PathTooLongException">
        /// システムエラーコードがファイル名またはパスの長さのエラーを示す場合。
        /// </exception>
        /// <exception cref="System.IO.DriveNotFoundException">
        /// システムエラーコードがデバイスまたはドライブの存在に関わるエラーを示す場合。
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// システムエラーコードが他のすべてのエラーを示す場合。
        /// </exception>
        public static void WinIOError(int errorCode, string fileName)
        {
            string message = WindowsAPI.GetMessage(errorCode);
            if (!String.IsNullOrEmpty(fileName))
            {
                message = message + ": " + fileName;
            }

            Exception ex;
            switch (errorCode)
            {
                case WindowsAPI.ERROR_FILE_NOT_FOUND:
                    // Only this case passes the file name as a separate property; the other
                    // exception types receive it only inside the message text.
                    ex = new FileNotFoundException(message, fileName);
                    break;
                case WindowsAPI.ERROR_PATH_NOT_FOUND:
                    ex = new DirectoryNotFoundException(message);
                    break;
                case WindowsAPI.ERROR_ACCESS_DENIED:
                    ex = new UnauthorizedAccessException(message);
                    break;
                case WindowsAPI.ERROR_FILENAME_EXCED_RANGE:
                    ex = new PathTooLongException(message);
                    break;
                case WindowsAPI.ERROR_INVALID_DRIVE:
                    ex = new DriveNotFoundException(message);
                    break;
                // Operation aborted becomes a cancellation rather than an I/O failure, so callers
                // that catch cancellation also see aborted I/O; the system message and file name
                // are not carried.
                case 995: // ERROR_OPERATION_ABORTED
                    ex = new OperationCanceledException();
                    break;
                // Any other code keeps its system message and carries an HRESULT built from the
                // code, so callers can still tell errors apart by HResult.
                default:
                    ex = new IOException(message, WindowsAPI.MakeHRFromErrorCode(errorCode));
                    break;
            }

            // The exception is built in the switch and thrown once here, so this method never
            // returns normally.
            throw ex;
        }
    }

    public struct GESTURECONFIG
    {
        public GestureCommands dwID;
        public GestureConfiguration dwWant;
        public GestureConfiguration dwBlock;

        public GESTURECONFIG(GestureCommands dwID, GestureConfiguration dwWant, GestureConfiguration dwBlock)
        {
            this.dwID = dwID;
            this.dwWant = dwWant;
            this.dwBlock = dwBlock;
        }
    }
}

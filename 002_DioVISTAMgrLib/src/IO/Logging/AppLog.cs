using dormeTix.Core;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace DioVISTAMgrLib.IO.Logging {
    /// <summary>
    /// アプリケーション 動作ログ クラス
    /// </summary>
    public static class AppLog {
        /// <summary>
        /// ログ インスタンスを取得または設定します。
        /// </summary>
        public static ILog Instance { get; set; } = ActionLog.Null;

        #region public メソッド

        /// <summary>info レベルのログを書き込みます。</summary>
        /// <param name="message">メッセージ</param>
        [Conditional("VERBOSE")]
        [Conditional("DEBUG")]
        public static void Info(string message) {
            // Compiled in only when DEBUG or VERBOSE is defined; otherwise the call and its
            // argument evaluation vanish from callers.
            Instance.Info(message);
        }

        /// <summary>warning レベルのログを書き込みます。</summary>
        /// <param name="message">メッセージ</param>
        [Conditional("VERBOSE")]
        [Conditional("DEBUG")]
        public static void Warning(string message) {
            Instance.Warning(message);
        }

        /// <summary>error レベルのログを書き込みます。</summary>
        /// <param name="message">メッセージ</param>
        [Conditional("VERBOSE")]
        public static void Error(string message) {
            // Only VERBOSE keeps error logging, so a plain DEBUG build drops it while still
            // keeping Info and Warning.
            Instance.Error(message);
        }

        /// <summary>critical レベルのログを書き込みます。</summary>
        /// <param name="message">メッセージ</param>
        [Conditional("VERBOSE")]
        public static void Critical(string message) {
            Instance.Critical(message);
        }

        /// <summary>
        /// 例外の error レベルのログを書き込みます。
        /// </summary>
        /// <param name="ex">例外</param>
        [Conditional("VERBOSE")]
        public static void Error(Exception ex) {
            // Same VERBOSE-only rule as the string overload; callers must not rely on the
            // exception being recorded.
            Instance.Error(ex);
        }

        #endregion
    }
}

using System;
using dormeTix.Core.ComponentModel;

namespace dormeTix.Core.Utilities {
    /// <summary>
    /// 通知イベントに関連付けられているデータを保持するクラスを表します。
    /// </summary>
    public class NotificationEventArgs : EventArgs {
        /// <summary>
        /// 通知に表示するタイトルテキストを保持または設定します。
        /// </summary>
        public string Title {
            // No value is required; Title and Message start as null unless set.
            get;
            set;
        }

        /// <summary>
        /// 通知に表示するメッセージを保持または設定します。
        /// </summary>
        public string Message {
            get;
            set;
        }

        /// <summary>
        /// 通知を示すアイコンを保持または設定します。
        /// </summary>
        public NotificationIcon Icon {
            // Defaults to None (0) when not set; the EnumDisplayName labels give the text shown
            // for each icon.
            get;
            set;
        }
    }

    /// <summary>
    /// 通知イベントを処理するメソッドを表します。
    /// </summary>
    /// <param name="sender">イベントのソース</param>
    /// <param name="e">イベント データを含む NotificationEventArgs</param>
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);

    /// <summary>
    /// 通知ウィンドウに表示するアイコンの種類を表します。
    /// </summary>
    public enum NotificationIcon : int {
        /// <summary>
        /// アイコンはありません。
        /// </summary>
        [EnumDisplayName("なし")]
        None = 0,

        /// <summary>
        /// 一般的な通知であることを示すアイコンです。
        /// </summary>
        [EnumDisplayName("情報")]
        Information,

        /// <summary>
        /// 警告であることを示すアイコンです。
        /// </summary>
        [EnumDisplayName("警告")]
        Warning,

        /// <summary>
        /// 重大なエラーであることを示すアイコンです。
        /// </summary>
        [EnumDisplayName("エラー")]
        Error,

        /// <summary>
        /// デバッガに関連する情報を通知するアイコンです。
        /// </summary>
        [EnumDisplayName("デバッグ")]
        Debug,
    }
}

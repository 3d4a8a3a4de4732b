namespace dormeTix.Core.Utilities {
    /// <summary>
    /// 利用可能状態に設定できる機能を提供します。
    /// </summary>
    public interface IEnablable {
        /// <summary>
        /// 現在の処理が利用可能状態であるかどうかを示す値を取得または設定します。
        /// </summary>
        bool Enabled { get; set; }
    }
}

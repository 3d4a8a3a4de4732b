namespace dormeTix.Core.Utilities {
    /// <summary>
    /// 処理を中止できる機能を提供します。
    /// </summary>
    public interface IAbortable {
        /// <summary>
        /// 現在の処理が中止されたかどうかを示す値を取得します。
        /// </summary>
        bool IsAborted { get; }
    }
}

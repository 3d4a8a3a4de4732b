namespace dormeTix.Core.Utilities {
    /// <summary>
    /// プログレスバーの利用を仮定するインターフェースメソッドを定義します。
    /// </summary>
    public interface IProgress : IAbortable {
        /// <summary>
        /// 進捗度を更新します。
        /// </summary>
        /// <param name="percent">0～100.0のパーセント値で表現される進捗度</param>
        void SetProgressPercent(float percent);
    }
}

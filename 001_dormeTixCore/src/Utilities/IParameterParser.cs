namespace dormeTix.Core.Utilities {
    /// <summary>
    /// キーと値の組で与えられるパラメータを解析する機能を提供します。
    /// </summary>
    public interface IParameterParser {
        /// <summary>
        /// パラメータを解析します。
        /// </summary>
        /// <param name="key">パラメータのキー</param>
        /// <param name="value">パラメータの値</param>
        /// <returns>パラメータを処理した場合はtrue。それ以外はfalse。</returns>
        bool ParseParameter(string key, string value);
    }
}

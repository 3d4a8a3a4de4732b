namespace dormeTix.Core.Utilities.GetOpt {
    /// <summary>
    /// オプションが引数を取るかどうかを表します。
    /// </summary>
    public enum Argument {
        /// <summary>
        /// 引数を取りません。
        /// </summary>
        None,

        /// <summary>
        /// 引数が必須です。
        /// </summary>
        Required,

        /// <summary>
        /// 引数は省略可能です。
        /// </summary>
        Optional,
    }
}

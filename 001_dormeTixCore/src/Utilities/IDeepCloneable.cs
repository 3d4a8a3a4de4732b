namespace dormeTix.Core.Utilities {
    /// <summary>
    /// 深い複製機能をサポートするクラスに対して実装されます。
    /// </summary>
    public interface IDeepCloneable {
        /// <summary>
        /// このインスタンスの深いコピーを生成します。
        /// </summary>
        /// <returns>このインスタンスの深いコピー。</returns>
        object DeepClone();
    }

    /// <summary>
    /// 深い複製機能をサポートするクラスに対して実装されます。
    /// </summary>
    /// <typeparam name="T">設定される型。</typeparam>
    public interface IDeepCloneable<out T> : IDeepCloneable {
        /// <summary>
        /// このインスタンスの深いコピーを生成します。
        /// </summary>
        /// <returns>このインスタンスの深いコピー。</returns>
        new T DeepClone();
    }
}

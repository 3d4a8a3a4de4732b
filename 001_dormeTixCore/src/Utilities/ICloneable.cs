using System;

namespace dormeTix.Core.Utilities {
    /// <summary>
    /// 型固有のインスタンス複製機能をサポートするクラスに対して実装されます。
    /// </summary>
    /// <typeparam name="T">設定される型。</typeparam>
    public interface ICloneable<out T> : ICloneable {
        /// <summary>
        /// このインスタンスの型付きコピーを作成します。
        /// </summary>
        /// <returns>このインスタンスのコピー。</returns>
        T Clone();
    }
}

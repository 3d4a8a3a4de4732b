using System;

namespace dormeTix.Core.Utilities {
    /// <summary>
    /// ウェイト・カーソルのスコープを専用に扱うクラスに対して、実装規定を提供します。
    /// </summary>
    public interface IWaitCursorProvider {
        /// <summary>
        /// ウェイト・カーソルのスコープを開始します。
        /// </summary>
        /// <returns>スコープのリソースを破棄するためのメソッドを保持したAPIのポインタ</returns>
        IDisposable Begin();
    }
}

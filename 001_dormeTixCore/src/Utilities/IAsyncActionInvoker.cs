using System;

namespace dormeTix.Core.Utilities {
    /// <summary>
    /// Only starts the action; completion and exceptions are not reported back to the caller.
    /// </summary>
    public interface IAsyncActionInvoker {
        /// <summary>
        /// actionを非同期的に呼び出します
        /// </summary>
        /// <param name="action">実行するアクション</param>
        void InvokeAsync(Action action);
    }
}

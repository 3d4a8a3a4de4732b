namespace dormeTix.Core.Utilities {
    /// <summary>
    /// Also exposes IsAborted, so a retry loop can stop before Count is used up.
    /// </summary>
    public interface IRetrySettings : IAbortable {
        /// <summary>
        /// リトライ回数を取得します
        /// </summary>
        int Count {
            // Number of retries; the contract sets no range and does not say whether zero means
            // none.
            get;
        }

        /// <summary>
        /// リトライ間隔を取得します
        /// </summary>
        int Interval {
            // The contract gives no unit for Interval or Timeout, so implementations must agree on
            // one.
            get;
        }

        /// <summary>
        /// タイムアウトを取得します
        /// </summary>
        int Timeout {
            get;
        }
    }
}

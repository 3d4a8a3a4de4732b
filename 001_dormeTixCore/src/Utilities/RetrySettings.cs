/*
 * Mutable holder for retry count, interval, timeout and an abort flag.
 */
namespace dormeTix.Core.Utilities
{
    public class RetrySettings : IRetrySettings, IAbortable
    {
        public bool IsAborted { get; set; }

        public int Count { get; set; }

        public int Interval { get; set; }

        public int Timeout { get; set; }
    }
}

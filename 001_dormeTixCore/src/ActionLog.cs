using System;

namespace dormeTix.Core
{
    /// <summary>
    /// Logs held by name.
    /// </summary>
    public static class ActionLog
    {
        /// <summary>
        /// A log that writes nothing, used until a real log is set.
        /// </summary>
        public static readonly ILog Null = new NullLog();

        private sealed class NullLog : ILog
        {
            public void Info(string text) { }

            public void Warning(string text) { }

            public void Error(string text) { }

            public void Critical(string text) { }

            public void Error(Exception e) { }
        }
    }
}

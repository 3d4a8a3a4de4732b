using System;

namespace dormeTix.Core
{
    /// <summary>
    /// Holds the log that writes nothing (<see cref="Null"/>).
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

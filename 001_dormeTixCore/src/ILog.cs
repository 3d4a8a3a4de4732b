using System;

namespace dormeTix.Core
{
    /// <summary>
    /// A log that takes messages and exceptions by level.
    /// </summary>
    public interface ILog
    {
        void Info(string text);

        void Warning(string text);

        void Error(string text);

        void Critical(string text);

        void Error(Exception e);
    }
}

/*
 * A logging target contract. It declares a level range check, generic Print and Format methods
 * that take a LogLevel, and per-level shortcuts. Each shortcut comes in a text-only overload and a
 * format-string-with-arguments overload, and the Critical and Error shortcuts also take an
 * Exception.
 */
using System;

namespace dormeTix.Core.IO
{
    /// <summary>
    /// An interface provides methods used when an object is used as a logger.
    /// </summary>
    public interface ILoggerWritable
    {
        /// <summary>
        /// Bounds of the level range, declared next to IsTargetLevel.
        /// </summary>
        LogLevel MinLevel { get; }

        LogLevel MaxLevel { get; }

        bool IsTargetLevel(LogLevel level);

        /// <summary>
        /// Print takes finished text, while Format takes a format string and its arguments.
        /// </summary>
        void Print(LogLevel logLevel, Exception? e, string text);

        void Print(LogLevel logLevel, string text);

        void Format(LogLevel logLevel, Exception? e, string fmt, params object[] args);

        void Format(LogLevel logLevel, string fmt, params object[] args);

        void Critical(Exception e, string fmt, params object[] args);

        void Critical(string fmt, params object[] args);

        void Error(Exception e, string fmt, params object[] args);

        void Error(string fmt, params object[] args);

        void Warning(string fmt, params object[] args);

        void Notice(string fmt, params object[] args);

        void Info(string fmt, params object[] args);

        void Debug(string fmt, params object[] args);

        void Trace(string fmt, params object[] args);

        void Critical(Exception e);

        void Critical(Exception e, string text);

        void Critical(string text);

        void Error(Exception e);

        void Error(Exception e, string text);

        void Error(string text);

        void Warning(string text);

        void Notice(string text);

        void Info(string text);

        void Debug(string text);

        void Trace(string text);

        /// <summary>
        /// Pairs with LogLevel.Sql, which sits between Info and Notice, and takes a connection,
        /// statement text and extra info.
        /// </summary>
        void Sql(string connection, string sql, string info);
        
    }
}

namespace dormeTix.Core.IO
{
    /// <summary>
    /// Log level
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Use for tracing an input value of functions or variables.
        /// </summary>
        Trace,

        /// <summary>
        /// Use for debugging output of routines.
        /// </summary>
        Debug,

        /// <summary>
        /// Use for informational messages.
        /// </summary>
        Info,

        /// <summary>
        /// Sql is placed between Info and Notice. Because the value is positional, moving it
        /// changes every higher level's number and any MinLevel or MaxLevel range.
        /// </summary>
        Sql,

        /// <summary>
        /// Use for conditions of notation that are not errors, but possibly more severe than informational messages.
        /// </summary>
        Notice,

        /// <summary>
        /// Use for errors caused by the outside of the routine such as invalid parameter.
        /// The application can continue.
        /// </summary>
        Warning,

        /// <summary>
        /// An unavoidable error, the routine cannot complete, but the application can continue.
        /// </summary>
        Error,

        /// <summary>
        /// A critical error is occurring that is serious, but doesn't prevent the application from continuing. 
        /// </summary>
        Critical
    }
}

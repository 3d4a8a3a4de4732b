namespace dormeTix.Core.IO
{
    /// <summary>
    /// An interface provides methods to print text to a generic output.
    /// </summary>
    public interface IWritable
    {
        /// <summary>
        /// A plain text sink used for WriteInfo output.
        /// </summary>
        void WriteLine(string line);

        void WriteLine(string format, params object[] args);
    }
}

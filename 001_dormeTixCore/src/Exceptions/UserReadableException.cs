/*
 * Two serializable exception types with no members of their own, each offering the standard
 * message, inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace dormeTix.Core.Exceptions
{
    [Serializable]
    public class UserReadableException : Exception
    {
        public UserReadableException()
        {
        }

        public UserReadableException(string message) : base(message)
        {
        }

        public UserReadableException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UserReadableException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Derives from UserReadableException, so a catch of the base type also catches this one; catch
    /// blocks that must treat it differently need to come first.
    /// </summary>
    [Serializable]
    public class UserRecoverableException : UserReadableException
    {
        public UserRecoverableException()
        {
        }

        public UserRecoverableException(string message) : base(message)
        {
        }

        public UserRecoverableException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UserRecoverableException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

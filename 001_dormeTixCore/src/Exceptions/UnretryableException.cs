/*
 * Serializable exception with no members of its own, carrying only a message and an optional inner
 * exception; its type is what sets it apart from a plain Exception.
 */
using System;
using System.Runtime.Serialization;

namespace dormeTix.Core.Exceptions
{
    [Serializable]
    public class UnretryableException : Exception
    {
        public UnretryableException()
        {
        }

        public UnretryableException(string message) : base(message)
        {
        }

        public UnretryableException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UnretryableException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

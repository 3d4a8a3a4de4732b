/*
 * Invalid-operation exception for a buffer overflow. The parameterless and inner-exception
 * constructors use the message from Resources.BufferOverflowException, the others take the
 * caller's message, and the protected one restores a serialized instance.
 */
using System;
using System.Runtime.Serialization;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Exceptions
{
    [Serializable]
    public class BufferOverflowException : InvalidOperationException
    {
        public BufferOverflowException() : base(Resources.BufferOverflowException)
        {
        }

        public BufferOverflowException(Exception innerException) : base(Resources.BufferOverflowException, innerException)
        {
        }

        public BufferOverflowException(string message) : base(message)
        {
        }

        public BufferOverflowException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected BufferOverflowException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

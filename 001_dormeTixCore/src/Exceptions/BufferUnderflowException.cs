/*
 * Invalid-operation exception for a buffer underflow. The parameterless and inner-exception
 * constructors use the message from Resources.BufferUnderflowException, the others take the
 * caller's message, and the protected one restores a serialized instance.
 */
using System;
using System.Runtime.Serialization;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Exceptions
{
    [Serializable]
    public class BufferUnderflowException : InvalidOperationException
    {
        public BufferUnderflowException() : base(Resources.BufferUnderflowException)
        {
        }

        public BufferUnderflowException(Exception innerException) : base(Resources.BufferUnderflowException, innerException)
        {
        }

        public BufferUnderflowException(string message) : base(message)
        {
        }

        public BufferUnderflowException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected BufferUnderflowException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

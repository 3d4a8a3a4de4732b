using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using dormeTix.Core.Properties;

namespace dormeTix.Core
{
    public static class Utility
    {
        /// <summary>
        /// Milliseconds from a monotonic 64-bit clock (the system uptime), so it does not wrap and
        /// is not moved by changes of the wall clock.
        /// </summary>
        public static long TickCount
        {
            get
            {
                long ts = Stopwatch.GetTimestamp();
                long freq = Stopwatch.Frequency;
                return ts / freq * 1000 + ts % freq * 1000 / freq;
            }
        }

        /// <summary>
        /// Creates an instance of the named type, which may be assembly-qualified. The arguments
        /// are spread into the constructor, a params parameter included.
        /// </summary>
        public static T CreateInstance<T>(string typeName, params object[] args)
        {
            return CreateInstance<T>(Type.GetType(typeName, true), args);
        }

        public static T CreateInstance<T>(Type type, params object[] args)
        {
            if (!typeof(T).IsAssignableFrom(type))
                throw new ArgumentException(string.Format(Resources.ArgumentIsNotImplementInterface, type.FullName, typeof(T).FullName), nameof(type));
            try
            {
                return (T)Activator.CreateInstance(type, args);
            }
            catch (TargetInvocationException e) when (e.InnerException is not null)
            {
                // An exception thrown by the constructor itself reaches the caller unwrapped.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            catch (Exception e) when (e is MissingMethodException || e is MemberAccessException)
            {
                // No constructor fits the arguments, or the type is abstract.
                throw new ArgumentException(string.Format(Resources.FailedToCreateInstanceOfClass, type.FullName), nameof(type), e);
            }
        }

        /// <summary>
        /// Same as CreateInstance, but any failure gives null.
        /// </summary>
        public static T? CreateInstanceNoThrow<T>(string typeName, params object[] args) where T : class
        {
            try
            {
                return CreateInstance<T>(typeName, args);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

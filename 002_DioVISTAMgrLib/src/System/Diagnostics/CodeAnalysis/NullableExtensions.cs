namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>Specifies that null is allowed as an input even if the corresponding type disallows it.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class AllowNullAttribute : Attribute {}

    /// <summary>Specifies that null is disallowed as an input even if the corresponding type allows it.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class DisallowNullAttribute : Attribute {}

    /// <summary>Specifies that an output may be null even if the corresponding type disallows it.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class MaybeNullAttribute : Attribute {}

    /// <summary>Specifies that an output is not null even if the corresponding type allows it.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class NotNullAttribute : Attribute {}

    /// <summary>Specifies that the output will be non-null if the named parameter is non-null.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = true, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class NotNullIfNotNullAttribute : Attribute
    {
        /// <summary>
        /// .NET Framework 4.8 lacks these attributes and the compiler matches them by full name, so
        /// keep namespace, names and members as they are.
        /// </summary>
        public string ParameterName { get; }
        /// <summary>
        /// Pass the name with nameof so renames stay in step.
        /// </summary>
        public NotNullIfNotNullAttribute(string parameterName) { ParameterName = parameterName; }
    }

    /// <summary>Specifies that when a method returns <see cref="ReturnValue"/>, the parameter may be null even if the corresponding type disallows it.</summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class MaybeNullWhenAttribute : Attribute
    {
        /// <summary>
        /// With false on a Try method's out parameter, null is allowed after a false return.
        /// </summary>
        public bool ReturnValue { get; }
        public MaybeNullWhenAttribute(bool returnValue) { ReturnValue = returnValue; }
    }

    /// <summary>Specifies that when a method returns <see cref="ReturnValue"/>, the parameter will not be null even if the corresponding type allows it.</summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        /// <summary>
        /// With true, a true return guarantees the parameter is non-null afterwards.
        /// </summary>
        public bool ReturnValue { get; }
        public NotNullWhenAttribute(bool returnValue) { ReturnValue = returnValue; }
    }

    /// <summary>Specifies that the method will not return if the associated Boolean parameter is passed the specified value.</summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class DoesNotReturnIfAttribute : Attribute
    {
        /// <summary>
        /// Code after the call is unreachable when the argument equals this, e.g. false on an
        /// assert condition.
        /// </summary>
        public bool ParameterValue { get; }
        public DoesNotReturnIfAttribute(bool parameterValue) { ParameterValue = parameterValue; }
    }

    /// <summary>Specifies that the method will never return.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal sealed class DoesNotReturnAttribute : Attribute {}
}

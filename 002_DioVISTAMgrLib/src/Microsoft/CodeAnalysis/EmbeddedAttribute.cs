namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Keep this full name; being internal, it stays within this assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}

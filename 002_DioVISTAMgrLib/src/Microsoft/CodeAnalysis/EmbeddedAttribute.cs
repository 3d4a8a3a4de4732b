namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Keep this full name; being internal, it stays within this assembly. Partial: the compiler
    /// also declares it for the generated polyfills.
    /// </summary>
    internal sealed partial class EmbeddedAttribute : System.Attribute
    {
    }
}

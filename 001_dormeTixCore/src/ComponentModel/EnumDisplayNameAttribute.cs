/*
 * Attaches a fixed display name to enum members, for every culture.
 */
namespace dormeTix.Core.ComponentModel
{
    public class EnumDisplayNameAttribute : EnumDisplayNameAttributeBase
    {
        public EnumDisplayNameAttribute(string name) : base(name)
        { }
    }
}

using System.Text;

namespace dormeTix.Core.Utilities
{
    public static class EncodingHelper
    {
        /// <summary>
        /// Shift_JIS (code page 932), in which half-width characters take one byte and full-width
        /// characters two. Under Mono it needs the I18N.CJK assembly.
        /// </summary>
        public static Encoding Default { get; } = Encoding.GetEncoding(932);

        /// <summary>
        /// Accepts an encoding name such as "utf-8" or "shift_jis", or a code page number such as
        /// "932". An unknown name throws ArgumentException, an unknown number NotSupportedException.
        /// </summary>
        public static Encoding GetEncoding(string name)
        {
            name = name.Trim();
            if (int.TryParse(name, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var codePage))
                return Encoding.GetEncoding(codePage);
            return Encoding.GetEncoding(name);
        }
    }
}

using System.Globalization;

namespace dormeTix.Core.Values
{
    public static class ValueUtility
    {
        /// <summary>
        /// Returns def when s is null or not an integer. Surrounding spaces are allowed.
        /// </summary>
        public static int ToInt(string? s, int def)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : def;
        }

        /// <summary>
        /// "true" or "false" in any case; def when s is null or anything else.
        /// </summary>
        public static bool ToBool(string? s, bool def)
        {
            return bool.TryParse(s, out var value) ? value : def;
        }
    }
}

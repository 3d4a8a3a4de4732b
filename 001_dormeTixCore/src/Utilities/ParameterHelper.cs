/*
 * Turns a list of "key=value" argument strings into calls on an IParameterParser, and gives
 * checked conversions the parser can use on the values. Each bad format, rejected key or value
 * that won't convert raises ArgumentException with a message built from a resource string.
 */
using dormeTix.Core.Properties;
using System;

namespace dormeTix.Core.Utilities
{
    public static class ParameterHelper
    {
        private static readonly char[] SeparatorChars = new[] { '=' };

        public static void ParseParameters(IParameterParser parser, object[] args, int startIndex = 0)
        {
            for (var i = startIndex; i < args.Length; i++)
            {
                var param = (string)args[i];
                // Null or empty entries are skipped rather than rejected.
                if (string.IsNullOrEmpty(param)) continue;

                // Splits at the first '=' only, so "a=b=c" gives key "a" and value "b=c", while
                // "abc" gives one part and is rejected.
                var paramPair = param.Split(SeparatorChars, 2);
                if (paramPair.Length != 2)
                {
                    throw new ArgumentException(string.Format(Resources.InvalidParameterFormat, param));
                }

                paramPair[0] = paramPair[0].Trim();
                paramPair[1] = paramPair[1].Trim();

                // The parser decides which keys are known, and a false return means it did not
                // accept this key.
                if (!parser.ParseParameter(paramPair[0], paramPair[1]))
                {
                    throw new ArgumentException(string.Format(Resources.InvalidParameter, paramPair[0]));
                }
            }
        }

        public static bool GetBool(string key, string value)
        {
            if (!bool.TryParse(value, out bool booleanValue))
            {
                throw new ArgumentException(string.Format(Resources.ConvertInvalidValue, key, nameof(Boolean)));
            }
            return booleanValue;
        }

        public static int GetPositiveInt(string key, string value)
        {
            if (!int.TryParse(value, out int intValue))
            {
                throw new ArgumentException(string.Format(Resources.ConvertInvalidValue, key, nameof(Int32)));
            }
            // Zero is rejected too, and this message carries the raw value instead of the key.
            if (intValue <= 0)
            {
                throw new ArgumentException(string.Format(Resources.RequirePositiveInteger, value));
            }
            return intValue;
        }
    }
}

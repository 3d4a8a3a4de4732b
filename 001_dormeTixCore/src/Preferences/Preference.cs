/*
 * Holds process-wide settings: a table of named variables built on first use, a resolver that maps
 * names to special folders or table entries, a replaceable logger, UTF-8 encoding and file-system
 * retry settings. Both the adder and the resolver reach the table through its getter, so the
 * default entry exists before any change or lookup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using dormeTix.Core.IO;
using dormeTix.Core.Properties;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.Preferences
{
    public static class Preference
    {
        private static Dictionary<string, string> environmentVariables;

        /// <summary>set/get internal environment variables and return the values.</summary>
        public static Dictionary<string, string> EnvironmentVariables
        {
            get
            {
                // The table is built on first access, and later calls return the same instance,
                // including any entries added since.
                if (environmentVariables != null) { return environmentVariables; }
                environmentVariables =
                    new Dictionary<string, string>()
                    {
                        { "ApplicationName","jGIS"},
                    };

                return environmentVariables;
            }
        }

        /// <summary>Add or replace an internal environment variable.</summary>
        public static void AddEnvironmentVariables(string name, string value)
        {
            // The indexer adds a new name or overwrites an existing one instead of throwing on a
            // duplicate.
            EnvironmentVariables[name] = value;
        }

        /// <summary>Return the value of the named environment parameter.</summary>
        public static string EnvironmentResolver(string name)
        {
            // These folder names are checked before the table, so a table entry with the same name
            // is never returned, and matching is case-sensitive.
            switch (name)
            {
                case "Personal":
                    return FileSystem.GetSpecialFolder(Environment.SpecialFolder.Personal, false);
                case "ApplicationData":
                    return FileSystem.GetSpecialFolder(Environment.SpecialFolder.ApplicationData, false);
                case "LocalApplicationData":
                    return FileSystem.GetSpecialFolder(Environment.SpecialFolder.LocalApplicationData, false);
            }

            string value;
            if (EnvironmentVariables.TryGetValue(name, out value)) { return value; }

            // A name that is neither a listed folder nor a table key, such as "personal" in lower
            // case, ends here.
            throw new FormatException(string.Format(Resources.UndefinedParameter, name));
        }

        public static ILoggerWritable Logger { get; set; } = dormeTix.Core.IO.Logger.Dummy;

        public static Encoding DefaultEncoding { get; } = Encoding.UTF8;

        /// <summary>
        /// Obsolete as an error, so any use fails to compile.
        /// </summary>
        [Obsolete("Use DrawingPreference.StandardResolution", true)]
        public const int StandardResolution = 96;

        [Obsolete("Use DrawingPreference.CurrentDpi", true)]
        public static int CurrentDpi { get; }

        public static RetrySettings FileSystemRetrySettings { get; } =
            new RetrySettings() { Count = 5, Interval = 50, Timeout = 1000 };

        [Obsolete("Use DrawingPreference.ScaleRatio", true)]
        public static float ScaleRatio { get; }

        [Obsolete("Use DrawingPreference.ScaleFactor", true)]
        public static SizeF ScaleFactor { get; }
    }
}

/*
 * Holds the process-wide AppLog. It starts as an empty Logger so that calls made before Initialize
 * still have a target.
 */
using dormeTix.Core.Configurations;
using dormeTix.Core.IO;
using dormeTix.Core.Preferences;

namespace DioVISTAMgrLib.IO;

internal static class Loggers
{
    private static readonly Logger Empty = new();

    public static Logger AppLog { get; private set; } = Empty;

    public static void Initialize(LoggerConfigurationSection confSection)
    {
        // Uses the "appLog" entry of a factory built from the section, falling back to Empty when
        // the factory or the entry is null. The same logger is then shared with Logging and
        // Preference.
        AppLog = LoggerFactory.CreateFactory(confSection)?["appLog"] ?? Empty;
        // Logging.AppLog writes to the same configured logger.
        Logging.AppLog.Instance = AppLog;

        Preference.Logger = AppLog;
    }

    public static void Terminate()
    {
        // Disposes the current logger; AppLog still refers to it afterwards.
        AppLog?.Dispose();
    }
}

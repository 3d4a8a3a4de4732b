using System;
using System.IO;
using System.Threading;
using dormeTix.Core.Preferences;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.IO
{
    public static partial class FileSystem
    {
        /// <summary>
        /// Runs a file operation, trying it again after retrySettings.Interval [ms] while it fails
        /// with an IOException that IsRetryTarget accepts: at most retrySettings.Count retries,
        /// none once retrySettings.Timeout [ms] has passed or the settings are aborted, and then
        /// the last exception goes to the caller. Other exceptions go to the caller at once.
        /// </summary>
        private static T WrapFileOperation<T>(Func<T> operation, IRetrySettings retrySettings, params string[] fileNames)
        {
            var begin = Utility.TickCount;
            for (var retry = 0; ; retry++)
            {
                try
                {
                    return operation();
                }
                catch (IOException e) when (IsRetryTarget(e))
                {
                    var names = string.Join(", ", fileNames);
                    bool giveUp;
                    unchecked
                    {
                        giveUp = retry >= retrySettings.Count || Utility.TickCount - begin >= retrySettings.Timeout || retrySettings.IsAborted;
                    }
                    if (giveUp)
                    {
                        Preference.Logger.Error(e, nameof(WrapFileOperation) + ": Gave up after {0} retries: {1}", retry, names);
                        throw;
                    }
                    Preference.Logger.Warning(nameof(WrapFileOperation) + ": Retry {0}/{1}: {2}: {3}", retry + 1, retrySettings.Count, names, e.Message);
                }
                Thread.Sleep(retrySettings.Interval);
            }
        }
    }
}

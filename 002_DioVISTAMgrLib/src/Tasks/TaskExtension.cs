/*
 * Lets a task run unawaited; a continuation that runs only on fault logs its exception.
 */
using System.Threading.Tasks;

using static DioVISTAMgrLib.IO.Loggers;

namespace DioVISTAMgrLib.Tasks;

internal static class TaskExtension
{
    public static void Forget(this Task task)
    {
        task.ContinueWith(x =>
        {
            if (x.Exception != null)
            {
                AppLog.Error(x.Exception);
            }
        }, TaskContinuationOptions.OnlyOnFaulted);
    }
}

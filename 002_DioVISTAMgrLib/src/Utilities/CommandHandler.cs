/*
 * Handles ArgsChanged. It expects exactly "--token <name>", sets up logging, holds a named mutex
 * so that only one instance runs per token, and runs the MainForm message loop. ResultCode starts
 * at 2 and becomes 0 only after the try block completes, including when an exception is caught
 * there. Invalid arguments or an existing mutex return early and leave the code at 2.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Windows.Forms;

using DioVISTAMgrLib.Configurations;
using DioVISTAMgrLib.Forms;
using DioVISTAMgrLib.IO;
using static DioVISTAMgrLib.IO.Loggers;

namespace DioVISTAMgrLib.Utilities;

internal static class CommandHandler
{
    public static void CommandArgsChanged(object? sender, EventArgs e)
    {
        if (sender is not CommandOptions options)
        {
            return;
        }

        options.ResultCode = 2;

        Loggers.Initialize((dormeTix.Core.Configurations.LoggerConfigurationSection)ConfigurationManager.GetSection("loggerSection"));

        try
        {
            if (options.Args.Length != 2 || options.Args[0] != "--token")
            {
                AppLog.Error("Invalid command parameter");
                return;
            }

            string tokenName = options.Args[1];

            // The using statement releases the mutex when the method exits, which happens after
            // the message loop ends.
            using var mutex = new Mutex(false, tokenName, out bool createdNewMutex);
            
            if (createdNewMutex == false)
            {
                AppLog.Info("Mutex already exists");
                return;
            }

            // Blocks until MainForm closes.
            Application.Run(new MainForm(tokenName, mutex, AppConfigurationSection.Load("appConfig")));
        }
        catch (Exception ex)
        {
            AppLog.Error(ex);
        }
        finally
        {
            Loggers.Terminate();
        }

        options.ResultCode = 0;
    }
}

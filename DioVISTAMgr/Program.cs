using System;
using DioVISTAMgrLib.Utilities;

namespace DioVISTAMgr;

internal static class Program
{
    /// <summary>
    /// DioVISTAMgr.exe --token NAME: returns 0 after a normal run, 2 for a bad command line.
    /// </summary>
    [STAThread]
    private static int Main(string[] args)
    {
        CommandLineParser.Parse(args, out var exitCode);
        return exitCode;
    }
}

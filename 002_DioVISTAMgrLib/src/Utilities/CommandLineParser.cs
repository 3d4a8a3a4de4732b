/*
 * Setting Args synchronously runs CommandHandler through ArgsChanged, so ResultCode is final when
 * it is read; the method returns true only when it is 0.
 */
namespace DioVISTAMgrLib.Utilities;

public static class CommandLineParser
{
    public static bool Parse(string[] args, out int exitCode)
    {
        using var options = new CommandOptions();
        options.ArgsChanged += CommandHandler.CommandArgsChanged;
        options.Args = args;
        exitCode = options.ResultCode;
        return options.Succeeded;
    }
}

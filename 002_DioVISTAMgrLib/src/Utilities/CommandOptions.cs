/*
 * Holds the arguments and a result code. Every assignment to Args raises ArgsChanged
 * synchronously. Succeeded means ResultCode is 0, which is also its starting value. Dispose does
 * nothing.
 */
using System;

namespace DioVISTAMgrLib.Utilities;

internal sealed class CommandOptions : IDisposable
{
    private string[] _args = Array.Empty<string>();

    public event EventHandler? ArgsChanged;

    public string[] Args
    {
        get
        {
            return this._args;
        }
        set
        {
            this._args = value;
            this.ArgsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public int ResultCode { get; set; }

    public bool Succeeded => this.ResultCode == 0;

    public void Dispose()
    {
    }
}

/*
 * Parses command-line arguments in the manner of getopt. Each read of Next consumes one option,
 * sets OptionChar, Argument and LongIndex, and returns true; once parsing stops it returns false
 * with OptionChar set to InvalidOptionChar. Between reads, nextArg carries the unread rest of a
 * bundled group such as "-abc", and Index is the next argument to examine. Errors go to WriteError
 * or to standard error and set HasErrors.
 */
namespace dormeTix.Core.Utilities.GetOpt;

public class GetOpt
{
	public const char InvalidOptionChar = '\xFFFF';
	public const char PositionalOptionChar = '\x01';

	public int Index { get; private set; }
	public char OptionChar { get; private set; }
	public bool HasErrors => this.nerrors > 0;
	public string? Argument { get; private set; }
	public string ProgramName { get; private set; }
	public int LongIndex { get; private set; }

	public Action<string>? WriteError { get; set; }

	public GetOpt(string progName, string[] args, string optString, LongOption[]? longOptions = null)
	{
		this.Index = 0;
		this.OptionChar = InvalidOptionChar;
		this.nerrors = 0;
		this.Argument = null;
		this.nextArg = null;
		this.ProgramName = progName;
		this.args = args;
		// A leading '-' in optString turns on positional mode, where non-option arguments come
		// back with OptionChar set to PositionalOptionChar instead of stopping parsing; "-ab:"
		// turns it on with options a and b.
		this.parsePositional = (CharAt(optString, 0) == '-');
		this.optString = (this.parsePositional ? optString[1..] : optString);
		this.longOptions = longOptions;
		this.LongIndex = -1;
		this.WriteError = null;
	}

	private void Error(string s)
	{
		this.nerrors++;
		if (this.WriteError is { } writeError)
			writeError(s);
		else
			Console.Error.Write(s);
	}

	/// <summary>
	/// Reading past the end yields '\0', which Next treats as the end of an option group.
	/// </summary>
	private static char CharAt(string s, int index)
	{
		return index >= s.Length ? '\0' : s[index];
	}

	private bool StopProcessing()
	{
		this.OptionChar = InvalidOptionChar;
		return false;
	}

	public bool Next
	{
		get
		{
			this.Argument = null;
			this.LongIndex = -1;

			while (this.Index < this.args.Length)
			{
				if (this.nextArg == null)
				{
					// Strips the leading dash; a non-option argument stops parsing with Index left
					// on it, unless positional mode returns it.
					if (CharAt(this.args[this.Index], 0) == '-')
						this.nextArg = this.args[this.Index][1..];
					else
					{
						if (this.parsePositional)
						{
							this.Argument = this.args[this.Index++];
							this.OptionChar = PositionalOptionChar;
							return true;
						}

						return this.StopProcessing();
					}
				}

				this.OptionChar = CharAt(this.nextArg!, 0);
				switch (this.OptionChar)
				{
					case '-':
					{
						// A bare "--" is consumed and ends parsing; "--name" goes to long-option
						// handling, or, when there are no long options, is returned whole in
						// positional mode.
						if (this.nextArg!.Length == 1)
						{
							this.nextArg = null;
							this.Index++;
							return this.StopProcessing();
						}

						if (this.longOptions != null)
						{
							this.ProcessLongOption();
							return true;
						}

						if (this.parsePositional)
						{
							this.nextArg = null;
							this.Argument = this.args[this.Index++];
							this.OptionChar = PositionalOptionChar;
							return true;
						}

						return this.StopProcessing();
					}
					// Only an argument that is a lone "-" reaches here, since nextArg is then
					// empty; it is consumed and parsing stops.
					case '\0':
						this.nextArg = null;
						this.Index++;
						return this.StopProcessing();
					// ':' marks argument-taking options in optString, so it is never a valid
					// option itself.
					case ':':
						this.Error(string.Format("{0}: unrecognized option -- {1}\n", this.ProgramName, this.OptionChar));
						this.IncrementNextArg();
						this.OptionChar = ':';
						return true;
					default:
					{
						this.ProcessOptionChar();
						return true;
					}
				}
			}

			return this.StopProcessing();
		}
	}

	private void IncrementNextArg()
	{
		if (this.nextArg!.Length > 1)
			this.nextArg = this.nextArg[1..];
		else
		{
			this.nextArg = null;
			this.Index++;
		}
	}

	/// <summary>
	/// An exact name wins at once; otherwise the name must be a prefix of exactly one option. With
	/// options "verbose" and "version", "verb" finds verbose, while "ver" matches both and returns
	/// -1 with nmatches 2.
	/// </summary>
	private int FindLongOption(string name, out int nmatches)
	{
		int found = -1;
		nmatches = 0;

		for (int i = 0; i < this.longOptions!.Length; i++)
		{
			if (this.longOptions[i].Name.StartsWith(name))
			{
				if (this.longOptions[i].Name.Length == name.Length)
					return i;

				found = i;
				nmatches++;
			}
		}

		return nmatches == 1 ? found : -1;
	}

	private void ProcessLongOption()
	{
		int i;
		// nextArg still holds one dash of "--", so "--out=x" arrives as "-out=x" and splits into
		// the name "out" and the value "x".
		int j = this.nextArg!.IndexOf('=');
		string name;
		string? value;

		if (j < 0)
		{
			name = this.nextArg[1..];
			value = null;
		}
		else
		{
			name = this.nextArg[1..j];
			value = this.nextArg[(j + 1)..];
		}
		this.nextArg = null;

		this.LongIndex = this.FindLongOption(name, out i);
		if (this.LongIndex >= 0)
		{
			LongOption option = this.longOptions![this.LongIndex];

			switch (option.HasArg)
			{
				case dormeTix.Core.Utilities.GetOpt.Argument.Required:
					if (j >= 0)
						this.Argument = value;
					else
					{
						if (++this.Index >= this.args.Length)
						{
							this.Error(this.ProgramName + ": option `--" + option.Name + "' requires an argument\n");
							this.OptionChar = ':';
							return;
						}
						this.Argument = this.args[this.Index];
					}
					break;
				case dormeTix.Core.Utilities.GetOpt.Argument.None:
					if (j >= 0)
						this.Error(this.ProgramName + ": option `--" + option.Name + "' takes no argument\n");
					this.Argument = null;
					break;
				default:
					if (j >= 0)
						this.Argument = value;
					else
						this.Argument = null;
					break;
			}
			// Steps past the option, and past its argument as well when Index had already moved
			// onto it.
			this.Index++;
			this.OptionChar = option.Val;
			return;
		}

		// A count above zero with no match can only mean several prefix matches.
		if (i > 0)
			this.Error(this.ProgramName + ": option `--" + name + "' is ambiguous\n");
		else
			this.Error(this.ProgramName + ": unrecognized option `--" + name + "'\n");

		this.Index++;
		this.OptionChar = '?';
	}

	private void ProcessOptionChar()
	{
		int i = this.optString.IndexOf(this.OptionChar);
		if (i < 0)
		{
			this.Error(string.Format("{0}: unrecognized option -- {1}\n", this.ProgramName, this.OptionChar));
			IncrementNextArg();
			this.OptionChar = '?';
			return;
		}

		// A following ':' means the option needs an argument, taken from the rest of the group
		// ("-ofile" gives "file") or else from the next argument; when no argument is left,
		// OptionChar becomes ':'.
		if (CharAt(this.optString, i + 1) == ':')
		{
			if (this.nextArg!.Length > 1)
				this.Argument = this.nextArg[1..];
			else if (++this.Index >= this.args.Length)
			{
				this.Error(string.Format("{0}: option requires an argument -- {1}\n", this.ProgramName, this.OptionChar));
				this.OptionChar = ':';
				return;
			}
			else
				this.Argument = this.args[this.Index];

			this.nextArg = null;
			this.Index++;
			return;
		}

		this.Argument = null;
		IncrementNextArg();
	}

	private int nerrors;
	private string? nextArg;
	private readonly string[] args;
	private readonly string optString;
	private readonly bool parsePositional;
	private readonly LongOption[]? longOptions;
}

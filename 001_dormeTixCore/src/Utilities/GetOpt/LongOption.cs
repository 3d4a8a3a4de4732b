/*
 * Describes one long option: its name for matching, whether it takes an argument, and the
 * character Next reports for it.
 */
namespace dormeTix.Core.Utilities.GetOpt;

public class LongOption
{
	public string Name { get; private set; }
	public Argument HasArg { get; private set; }
	public char Val { get; private set; }

	public LongOption(string name, Argument hasArg, char val)
	{
		this.Name = name;
		this.HasArg = hasArg;
		this.Val = val;
	}
}

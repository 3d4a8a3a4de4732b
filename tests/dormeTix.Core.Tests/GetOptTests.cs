/*
 * Tests the command-line option parser by folding each option it returns, with any argument, into
 * one string. The string ends with the index of the first unparsed argument, so one assertion
 * checks both the sequence and where parsing stopped.
 */
using dormeTix.Core.Utilities.GetOpt;

using Xunit;

namespace dormeTix.Core.Tests;

public class GetOptTests
{
	private static readonly LongOption[] Longs =
	[
		new("output", Argument.Required, 'o'),
		new("verbose", Argument.None, 'v'),
		new("version", Argument.None, 'V'),
	];

	private static string Parse(params string[] args)
	{
		GetOpt opt = new("prog", args, "vo:", Longs) { WriteError = _ => { } };
		string result = "";
		// Capped, so a parser that stops advancing fails instead of hanging.
		for (int n = 0; n < 10 && opt.Next; n++)
			result += opt.OptionChar + (opt.Argument ?? "") + " ";
		return result + "@" + opt.Index;
	}

	[Fact]
	public void ShortAndLongOptions()
	{
		Assert.Equal("v o1 o2 o3 v @5", Parse("-vo1", "-o", "2", "--output=3", "--verb", "file"));
		Assert.Equal("v @2", Parse("-v", "--", "-v"));
	}

	[Fact]
	public void ErrorsAdvancePastTheBadOption()
	{
		Assert.Equal("? @1", Parse("--bogus", "file"));
		// "--ver" is a prefix of both verbose and version, so it yields '?', yet parsing still
		// moves on to "-v".
		Assert.Equal("? v @2", Parse("--ver", "-v"));
		Assert.Equal(": @1", Parse("--output"));
		Assert.Equal("v : @2", Parse("-v", "-o"));
		Assert.Equal("? v @2", Parse("-x", "-v"));
	}
}

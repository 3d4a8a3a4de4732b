/*
 * Checks small utilities: parameter parsing, a wrapping sequence generator, a single-thread work
 * queue with front and back insertion, the wait cursor service, a checksum and the process bitness
 * flags.
 */
using dormeTix.Core.IO.DataSources;
using dormeTix.Core.Utilities;

using Xunit;

namespace dormeTix.Core.Tests;

public class UtilityTests
{
	[Fact]
	public void ParameterHelperSplitsKeyValuePairs()
	{
		BaseDataSourceParameterParser parser = new("file.csv");
		// Entries before index 1 are skipped, blanks are ignored, and each entry is split at its
		// first '=' and trimmed. So " base = zip=1 " sets base to "zip=1", while mode=r ends up in
		// Args after file.csv.
		ParameterHelper.ParseParameters(parser, ["skip", " base = zip=1 ", "", "mode=r"], 1);
		Assert.Equal("zip=1", parser.BaseDataSource);
		Assert.Equal(["file.csv", "mode=r"], parser.Args);

		Assert.Throws<ArgumentException>(() => ParameterHelper.ParseParameters(parser, ["novalue"]));
		Assert.True(ParameterHelper.GetBool("k", "True"));
		Assert.Throws<ArgumentException>(() => ParameterHelper.GetBool("k", "yes"));
		Assert.Equal(3, ParameterHelper.GetPositiveInt("k", "3"));
		Assert.Throws<ArgumentException>(() => ParameterHelper.GetPositiveInt("k", "0"));
	}

	[Fact]
	public void SequenceGeneratorWraps()
	{
		SequenceGenerator sequence = new(1, 3);
		Assert.Equal([1, 2, 3, 1], Enumerable.Range(0, 4).Select(_ => sequence.Next));
		// The third argument must lie within the range, so 4 outside 1..3 throws. Near
		// int.MaxValue, the sequence wraps back to the minimum without overflowing.
		SequenceGenerator top = new(int.MaxValue - 1, int.MaxValue, int.MaxValue - 1);
		Assert.Equal([int.MaxValue, int.MaxValue - 1], Enumerable.Range(0, 2).Select(_ => top.Next));
		Assert.Throws<ArgumentOutOfRangeException>(() => new SequenceGenerator(1, 3, 4));
	}

	[Fact]
	public void ThreadPoolRunsFrontFirst()
	{
		List<string> order = [];
		using ManualResetEventSlim gate = new(), started = new();
		Action c = () => order.Add("c");
		Utilities.ThreadPool pool = new(1);
		pool.AddBack(() => { started.Set(); gate.Wait(); });
		started.Wait();
		pool.AddBack(() => order.Add("b"));
		pool.AddBack(c);
		// The single worker is held by the gate while the queue fills as a, b, c. MoveToFront
		// turns this into c, a, b, and Dispose lets all three run before the order is read.
		pool.AddFront(() => order.Add("a"));
		Assert.True(pool.MoveToFront(c));
		gate.Set();
		pool.Dispose();

		Assert.Equal(["c", "a", "b"], order);
		Assert.Throws<InvalidOperationException>(() => pool.AddBack(c));
	}

	private sealed class CountingProvider : IWaitCursorProvider, IDisposable
	{
		public int Depth;
		public IDisposable Begin()
		{
			this.Depth++;
			return this;
		}
		public void Dispose() => this.Depth--;
	}

	[Fact]
	public void WaitCursorServiceScopesTheProvider()
	{
		CountingProvider provider = new();
		WaitCursorService.RegisterProvider(provider);
		using (WaitCursorService.Begin())
			Assert.Equal(1, provider.Depth);
		Assert.Equal(0, provider.Depth);
	}

	[Fact]
	public void CheckSumAndBitness()
	{
		// Sums 2 bytes starting at index 1: 200 + 100 = 300, which becomes 44 modulo 256. An empty
		// range gives 0.
		Assert.Equal(44, CheckSum.Calc([9, 200, 100, 9], 1, 2));
		Assert.Equal(0, CheckSum.Calc([9], 0, 0));
		Assert.Equal(Environment.Is64BitProcess, Platforms.Core.Is64BitMode);
		Assert.NotEqual(Platforms.Core.Is32BitMode, Platforms.Core.Is64BitMode);
	}
}

/*
 * Tests threading helpers and timers: keyed cancellation contexts, waiting for a value across
 * threads, and restarting a background worker and logging its failure. It also covers expiring
 * timers and animation ratios, then environment name resolution and address code splitting.
 */
using dormeTix.Core.Effects;
using dormeTix.Core.IO;
using dormeTix.Core.Preferences;
using dormeTix.Core.Types;
using dormeTix.Core.Utilities;

using Xunit;

namespace dormeTix.Core.Tests;

public class WorkerAndTimerTests
{
	[Fact]
	public void CancellableContextManagerCancels()
	{
		CancellableContextManager manager = new();
		CancellableContext first = manager.PrepareContext("job");
		// Preparing a second context under the same key cancels the first. Disposing the first
		// leaves the second registered.
		CancellableContext second = manager.PrepareContext("job");
		Assert.True(first.IsCancellationRequested);
		Assert.False(second.IsCancellationRequested);
		first.Dispose();
		Assert.Same(second, manager.GetContext("job"));

		CancellableContext keyless = manager.PrepareContext();
		// Cancel with a key reaches only that context, and Cancel without a key reaches the
		// keyless context.
		manager.Cancel("job");
		Assert.True(second.Token.IsCancellationRequested);
		Assert.False(keyless.IsCancellationRequested);
		manager.Cancel();
		Assert.True(keyless.IsCancellationRequested);

		manager.Dispose();
		// After the manager is disposed, the context's token reads as CancellationToken.None.
		Assert.Equal(CancellationToken.None, second.Token);
	}

	[Fact]
	public void WaitableDataWaitsForTheExpectedValue()
	{
		WaitableData<string> waitable = new();
		// GetData runs the action and waits up to 5000 ms for a value that passes the predicate,
		// so "early" is skipped. With nothing set, it returns null after 50 ms.
		string? got = waitable.GetData(() => Task.Run(() =>
		{
			waitable.SetData("early");
			Thread.Sleep(50);
			waitable.SetData("done");
		}), 5000, s => s == "done");
		Assert.Equal("done", got);
		Assert.Null(waitable.GetData(() => { }, 50));
	}

	private sealed class Pump : SimpleBackgroundWorker
	{
		public int Rounds;
		public bool Throw;

		protected override void ThreadStart()
		{
			if (this.Throw)
				throw new InvalidOperationException("pump");
			// Loops every 10 ms until WaitSyncEvent returns false, counting rounds so the tests
			// can see the thread ran.
			while (this.WaitSyncEvent(10))
				this.Rounds++;
		}
	}

	private sealed class ListHandler : LoggerHandlerBase
	{
		public readonly List<string> Lines = [];
		public override void Initialize() { }
		public override void Print(LogLevel logLevel, DateTime dateTime, int threadId, string text, Exception e)
		{
			lock (this.Lines)
				this.Lines.Add(logLevel + " " + e?.Message);
		}
	}

	[Fact]
	public void SimpleBackgroundWorkerStopsAndRestarts()
	{
		using Pump pump = new();
		int stopped = 0;
		pump.Stopped += (_, _) => stopped++;
		// Stop before any Start raises no Stopped event; the first real stop raises it once.
		pump.Stop();
		Assert.Equal(0, stopped);

		pump.Start();
		Assert.True(SpinWait.SpinUntil(() => pump.Rounds > 0, 5000));
		pump.Stop();
		int rounds = pump.Rounds;
		Assert.Equal(1, stopped);

		pump.StartEx();
		Assert.True(SpinWait.SpinUntil(() => pump.Rounds > rounds, 5000));
		pump.Stop();

		ListHandler handler = new();
		// Preference.Logger is shared by every test, so it is saved here and restored in finally.
		// The exception thrown in ThreadStart is logged through it as "Error pump".
		ILoggerWritable saved = Preference.Logger;
		using Logger logger = new(handler);
		Preference.Logger = logger;
		try
		{
			pump.Throw = true;
			pump.StartEx();
			pump.Join();
		}
		finally
		{
			Preference.Logger = saved;
		}
		Assert.Contains("Error pump", handler.Lines);
	}

	[Fact]
	public void TimersResetAndAnimationRatios()
	{
		PassiveTimer timer = new(100);
		Assert.False(timer.IsExpired);
		Thread.Sleep(150);
		// Reading IsExpired as true resets the timer, so the next read is false.
		Assert.True(timer.IsExpired);
		Assert.False(timer.IsExpired);

		AnimationCounter counter = AnimationCounter.CreateLinearCounter(100);
		counter.Start();
		Assert.Equal(0, counter.Ratio);
		Thread.Sleep(150);
		Assert.True(counter.IsExpired);
		Assert.Equal(1, counter.Ratio);
		// Stopping keeps IsExpired true but drops Ratio back to 0.
		counter.Stop();
		Assert.True(counter.IsExpired);
		Assert.Equal(0, counter.Ratio);

		HyperbolicAnimationTiming timing = new();
		Assert.Equal(0, timing.DetermineRatio(-1));
		Assert.Equal(1, timing.DetermineRatio(1), 12);
		// The hyperbolic curve maps negative inputs to 0, reaches 1 at 1 and is already past 0.5
		// at 0.2.
		Assert.True(timing.DetermineRatio(0.2) > 0.5);
	}

	[Fact]
	public void PreferenceResolvesNamesAndAddressCodesSplit()
	{
		Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal).TrimEnd('/'), Preference.EnvironmentResolver("Personal"));
		Preference.AddEnvironmentVariables("PreferenceTestsName", "x");
		Assert.Equal("x", Preference.EnvironmentResolver("PreferenceTestsName"));
		// Special folder names match case-sensitively, so "personal" throws FormatException.
		Assert.Throws<FormatException>(() => Preference.EnvironmentResolver("personal"));

		// ToLevel1Code joins "13" and "101" into "13101" but gives "" for the one-digit "1". A
		// null level 3 reads as "".
		AddressCode code = new(AddressCode.ToLevel1Code("13", "101"), "a", null, "b");
		Assert.Equal(("13101", "13", "101", 4), (code.Level1Code, code.PrefectureCode, code.MunicipalityCode, code.Level));
		Assert.Equal("", code.Level3Code);
		Assert.Equal("", AddressCode.ToLevel1Code("1", "101"));
		AddressCode trimmed = AddressCode.Trim(code, 2);
		Assert.Equal(1, trimmed.Level);
		Assert.True(trimmed.Equals(code, 1) && !trimmed.Equals(code, 2));
		Assert.Throws<IndexOutOfRangeException>(() => code[5]);
		Assert.Equal(TriState.True, (TriState)Convert.ToInt32(true));
	}
}

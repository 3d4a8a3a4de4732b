/*
 * Lets one thread start an action and block until another thread hands over data through SetData,
 * or until a timeout passes.
 */
using System.Diagnostics.CodeAnalysis;
using dormeTix.Core.Types;

namespace dormeTix.Core.Utilities;

public class WaitableData<T>
{
	public void SetData(T data)
	{
		lock (this.synObj)
		{
			this.data = data;
			Monitor.Pulse(this.synObj);
		}
	}

	[return: MaybeNull]
	public T GetData(Action action, int timeout, NullablePredicateFunc<T>? isExpected = null)
	{
		long startTime = Utility.TickCount;
		long deadline = startTime + timeout;
		// Because data is cleared and the action runs inside the lock, a SetData answering the
		// action must wait for the lock until Monitor.Wait releases it, so its pulse is not
		// missed.
		lock (this.synObj)
		{
			this.data = default;
			action();

			for (;;)
			{
				if (!Monitor.Wait(this.synObj, (int)(deadline - startTime)))
					return default;

				if (isExpected == null || isExpected(this.data))
					return this.data;

				// Rejected data restarts the wait with only the remaining time: with a timeout of
				// 1000 and a rejection after 300, the next wait is 700.
				startTime = Utility.TickCount;
				if (startTime >= deadline)
					return default;
			}
		}
	}

	private readonly object synObj = new();
	[AllowNull, MaybeNull] private T data;
}

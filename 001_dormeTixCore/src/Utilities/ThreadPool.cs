/*
 * Runs queued actions on a fixed set of background threads, which take tasks from the front of one
 * linked list under a single lock. Adds and Clear pulse the lock so that idle workers wake.
 * Dispose, which the finalizer also runs, blocks new adds, waits until the queue is empty, then
 * tells the workers to exit and joins them.
 */
namespace dormeTix.Core.Utilities;

public sealed class ThreadPool(int size) : IDisposable
{
	~ThreadPool()
	{
		this.impl.Dispose();
	}

	public void Dispose()
	{
		GC.SuppressFinalize(this);
		this.impl.Dispose();
	}

	public void AddBack(Action task)
	{
		this.impl.AddBack(task);
	}

	public void AddFront(Action task)
	{
		this.impl.AddFront(task);
	}

	public bool MoveToFront(Action task)
	{
		return this.impl.MoveToFront(task);
	}

	public void Clear()
	{
		this.impl.Clear();
	}

	private readonly ThreadPoolImpl impl = new(size);

	private sealed class ThreadPoolImpl : IDisposable
	{
		public ThreadPoolImpl(int size)
		{
			this.workers = new(size);
			for (int i = 0; i < size; i++)
			{
				Thread thread = new(this.Worker)
				{
					Name = string.Format("worker {0}", i),
					IsBackground = true,
				};
				thread.Start();
				this.workers.Add(thread);
			}
		}

		public void Dispose()
		{
			lock (this.tasks)
			{
				if (this.disposed)
					return;

				// Blocking adds first lets the queue drain; workers pulse after each removal, and
				// Clear pulses too, so this wait rechecks the count.
				this.disallowAdd = true;
				while (this.tasks.Count > 0)
					Monitor.Wait(this.tasks);

				// Tasks already taken may still be running; workers see disposed only when they
				// next return to the lock, and Join waits for them.
				this.disposed = true;
				Monitor.PulseAll(this.tasks);
			}

			foreach (Thread thread in this.workers)
				thread.Join();
		}

		public void AddBack(Action task)
		{
			lock (this.tasks)
			{
				if (this.disallowAdd)
					throw new InvalidOperationException();

				if (this.disposed)
					throw new ObjectDisposedException(nameof(ThreadPool));

				this.tasks.AddLast(task);
				Monitor.PulseAll(this.tasks);
			}
		}

		public void AddFront(Action task)
		{
			lock (this.tasks)
			{
				if (this.disallowAdd)
					throw new InvalidOperationException();

				if (this.disposed)
					throw new ObjectDisposedException(nameof(ThreadPool));

				this.tasks.AddFirst(task);
				Monitor.PulseAll(this.tasks);
			}
		}

		public bool MoveToFront(Action task)
		{
			lock (this.tasks)
			{
				// Find matches the delegate by equality; a task already taken by a worker is no
				// longer in the list, so false is returned.
				LinkedListNode<Action>? node = this.tasks.Find(task);
				if (node == null)
					return false;

				this.tasks.Remove(node);
				this.tasks.AddFirst(node);
				return true;
			}
		}

		public void Clear()
		{
			lock (this.tasks)
			{
				this.tasks.Clear();
				Monitor.PulseAll(this.tasks);
			}
		}

		private void Worker()
		{
			while (true)
			{
				Action task;
				lock (this.tasks)
				{
					while (true)
					{
						if (this.disposed)
							return;

						if (this.tasks.Count > 0)
						{
							task = this.tasks.First!.Value;
							this.tasks.RemoveFirst();
							Monitor.PulseAll(this.tasks);
							break;
						}

						Monitor.Wait(this.tasks);
					}
				}

				// Runs outside the lock, so other workers and callers are not blocked while a task
				// executes.
				task();
			}
		}

		private readonly LinkedList<Action> tasks = [];

		private readonly List<Thread> workers;
		private bool disallowAdd;
		private bool disposed;
	}
}

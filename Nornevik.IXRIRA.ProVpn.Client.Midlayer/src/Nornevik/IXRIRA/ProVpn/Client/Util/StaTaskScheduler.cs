/*
 * Runs tasks on a fixed pool of background threads set to the single-threaded apartment. Queued
 * tasks go into one blocking collection that every pool thread drains. Dispose stops new
 * additions, waits for the threads to finish what was queued, then releases the collection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Util
{
	public sealed class StaTaskScheduler : TaskScheduler, IDisposable
	{
		private BlockingCollection<Task> _tasks;
		private readonly List<Thread> _threads;

		public StaTaskScheduler(int numberOfThreads)
		{
			if (numberOfThreads < 1)
				throw new ArgumentOutOfRangeException(nameof(numberOfThreads));

			_tasks = new BlockingCollection<Task>();

			// Each thread blocks on the consuming enumerable until work arrives, and exits once
			// adding is complete and the queue is empty; the apartment state must be set before
			// Start.
			_threads = Enumerable.Range(0, numberOfThreads).Select(i =>
			{
				var thread = new Thread(() => { foreach (var t in _tasks.GetConsumingEnumerable()) TryExecuteTask(t); })
                {
					IsBackground = true
				};
				thread.SetApartmentState(ApartmentState.STA);
				return thread;
			}).ToList();

			_threads.ForEach(t => t.Start());
		}

		protected override void QueueTask(Task task)
		{
			_tasks.Add(task);
		}

		protected override IEnumerable<Task> GetScheduledTasks()
		{
			return _tasks.ToArray();
		}

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			// Inline execution is allowed only on a thread already in STA, so queued work never
			// runs on an MTA caller.
			return Thread.CurrentThread.GetApartmentState() == ApartmentState.STA &&
			       TryExecuteTask(task);
		}

		public override int MaximumConcurrencyLevel => _threads.Count;

		public void Dispose()
		{
			// Setting _tasks to null afterwards makes a second Dispose do nothing.
			if (_tasks != null)
			{
				_tasks.CompleteAdding();

				foreach (var thread in _threads)
					thread.Join();

				_tasks.Dispose();
				_tasks = null;
			}
		}
	}
}

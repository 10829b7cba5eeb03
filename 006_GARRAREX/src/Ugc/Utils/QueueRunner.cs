/*
 * Runs queued jobs one at a time, in FIFO order, on a single fire-and-forget loop, and subclasses
 * supply the work by overriding Process. Adding jobs calls Start, which clears any stop request
 * and starts the loop only when it is not already running. The loop ends when the queue is empty,
 * or after the current job when Stop was requested. Jobs left in the queue wait for the next
 * Start.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

namespace Ugc.Utils
{
	public class QueueRunner
	{
		private readonly Queue<IQueueJob> _jobQueue = new Queue<IQueueJob>();
		private bool _isRunning = false;
		private bool _stopRequested = false;

		public virtual void Destroy()
		{
			_jobQueue.Clear();
		}

		protected void AddJob(IQueueJob queueJob)
		{
			_jobQueue.Enqueue(queueJob);
			Start();
		}

		protected void AddJobs(IEnumerable<IQueueJob> queueJobs)
		{
			foreach (IQueueJob queueJob in queueJobs)
			{
				_jobQueue.Enqueue(queueJob);
			}

			Start();
		}

		public void Start()
		{
			_stopRequested = false;
			if (_isRunning)
			{
				return;
			}

			_isRunning = true;
			Run().Forget();
		}

		public void Stop()
		{
			_stopRequested = true;
		}

		/// <summary>
		/// Stop is checked only after a job finishes, so the current job always completes. The
		/// queue count is re-read on each pass, so jobs added during processing run in the same
		/// loop.
		/// </summary>
		private async UniTask Run()
		{
			while (_jobQueue.Count > 0)
			{
				IQueueJob queueJob = _jobQueue.Dequeue();
				await Process(queueJob);

				if (_stopRequested)
				{
					break;
				}
			}

			_isRunning = false;
		}

		/// <summary>
		/// The base implementation does nothing; subclasses supply the work.
		/// </summary>
		protected virtual async UniTask Process(IQueueJob queueJob)
		{
			await UniTask.CompletedTask;
		}
	}
}

using System;
using Cysharp.Threading.Tasks;
using System.Threading;

namespace GARRAREX.Utils
{
	/// <summary>
	/// This is useful for async operations that require their own timing. It will wait the
	/// target duration after each action is completed so is safe for services to ping in
	/// without being concerned for call stacking.
	/// For more granular timing, use something like Enumerators
	/// </summary>
	public sealed class Repeater
	{
		private CancellationTokenSource _cts;
		private TimeSpan _interval;
		private readonly Func<CancellationToken, UniTask> _action;

		/// <summary>
		/// Wraps a synchronous action, which ignores the token.
		/// </summary>
		public Repeater(TimeSpan interval, Action action) : this(interval, _ =>
		{
			action();
			return UniTask.CompletedTask;
		})
		{

		}

		public Repeater(TimeSpan interval, Func<CancellationToken, UniTask> action)
		{
			_interval = interval;
			_action = action;
		}

		/// <summary>
		/// Cancels any running loop first, so only one loop is active.
		/// </summary>
		public void Start()
		{
			Stop();
			_cts = new CancellationTokenSource();
			RunAsync(_cts.Token).Forget();
		}

		/// <summary>
		/// Takes effect by restarting, so the action runs again immediately.
		/// </summary>
		public void SetInterval(TimeSpan interval)
		{
			_interval = interval;
			Start();
		}

		public void Stop()
		{
			// Cancel must come before Dispose, because a disposed source can no longer be
			// cancelled.
			_cts?.Cancel();
			_cts?.Dispose();
			_cts = null;
		}

		/// <summary>
		/// The delay starts only after the action finishes. A 2 s action with a 5 s interval starts
		/// every 7 s. Only cancellation is caught; other exceptions end the loop.
		/// </summary>
		private async UniTaskVoid RunAsync(CancellationToken token)
		{
			try
			{
				while (!token.IsCancellationRequested)
				{
					await _action(token);

					await UniTask.Delay(
						_interval,
						cancellationToken: token
					);
				}
			}
			catch (OperationCanceledException)
			{
				// Normal stop
			}
		}
	}
}

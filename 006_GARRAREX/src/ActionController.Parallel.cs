using System;
using System.Collections;

public partial class ActionController
{
	/// <summary>
	/// Runs the actions at once, each in its own routine, beside the queue (which goes on as it
	/// was); lOnFinished is called once every one has ended.
	/// </summary>
	public void RunParallel(LifeAction[] lActions, Action lOnFinished)
	{
		int running = 0;
		foreach (var action in lActions)
		{
			IEnumerator routine = action != null ? Run(action) : null;
			if (routine == null)
				continue;
			running++;
			StartCoroutine(RunParallelOne(routine, () =>
			{
				if (--running == 0)
					lOnFinished?.Invoke();
			}));
		}
		if (running == 0)
			lOnFinished?.Invoke();
	}

	private IEnumerator RunParallelOne(IEnumerator lRoutine, Action lOnDone)
	{
		yield return lRoutine;
		lOnDone();
	}
}

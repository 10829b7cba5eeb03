namespace Ugc.Utils
{
	/// <summary>
	/// A job a QueueRunner runs; each runner works out what to do from the job's own type.
	/// </summary>
	public interface IQueueJob
	{
	}
}

namespace GARRAREX.Data.Resources
{
	/// <summary>
	/// A resource request's trouble raised or resolved; a raised event and its resolving one carry the
	/// same key (the request's unique key).
	/// </summary>
	public class ResourceIssueEvent
	{
		public ResourceIssueEvent(string lKey, ResourceIssueType lType, ResourceIssueState lState, string lUrl)
		{
			Key = lKey;
			Type = lType;
			State = lState;
			URL = lUrl;
		}

		public string Key { get; }

		public ResourceIssueType Type { get; }

		public ResourceIssueState State { get; }

		public string URL { get; }
	}
}

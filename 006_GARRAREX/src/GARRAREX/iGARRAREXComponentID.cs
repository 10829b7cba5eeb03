namespace GARRAREX
{
	/// <summary>
	/// A UI component with its automation id (AUID), which the UI's test hooks report for it.
	/// </summary>
	public interface iGARRAREXComponentID
	{
		string AUID { get; set; }
	}
}

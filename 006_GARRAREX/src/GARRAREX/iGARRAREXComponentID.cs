namespace GARRAREX
{
	/// <summary>
	/// A UI component with an automation id (AUID) that test drivers find it by.
	/// </summary>
	public interface iGARRAREXComponentID
	{
		string AUID { get; set; }
	}
}
